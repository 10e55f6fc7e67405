// Stand-in for Xamarin.Essentials.Permissions (the served net10 build throws on Linux): called members only.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The user grants every permission the app asks for.
    /// </summary>
    public static class Permissions
    {
        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public class LocationWhenInUse
        {
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }
}
