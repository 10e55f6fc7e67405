// Stand-in for Acr.UserDialogs.IUserDialogs (the package needs an Android activity): called members only.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Toast(ToastConfig config);

        Task AlertAsync(string message, string title, string okText);

        IProgressDialog Progress(string title, Action onCancel, string cancelText, bool show, MaskType? maskType);
    }
}
