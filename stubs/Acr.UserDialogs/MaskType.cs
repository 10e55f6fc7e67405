// Stand-in for Acr.UserDialogs.MaskType (the package needs an Android activity): called members only.
namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black
    }
}
