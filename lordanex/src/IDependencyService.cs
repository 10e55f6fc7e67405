/*
 * Gathers platform services behind one interface: toasts, a busy indicator, a data timer switch,
 * and reads of carrier, push state, IP addresses, device id and foreground state.
 */
using static lordanex.AppConstants;

namespace lordanex
{
    public interface IDependencyService
    {
        void ShowToast(string subject, string message, TypeOfToast toastType);
        string GetCarrierName();
        bool IsPushEnabled();
        string GetIPV4Address();
        string GetIPV6Address();
        string GetDeviceId();
        void DataTimer(bool isRunning);
        void BusyShow(string message);
        void BusyHide();
        bool IsForegrounded();
    }
}
