using System.Threading.Tasks;

namespace lordanex.Droid
{
    public interface IDeviceNotificationsService
    {
        /// <summary>
        /// Returns a nullable result, so callers must handle null as well as true and false.
        /// </summary>
        Task<bool?> AreNotificationEnabled();
    }
}
