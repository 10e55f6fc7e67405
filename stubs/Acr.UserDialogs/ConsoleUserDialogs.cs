// Stand-in for the Android dialogs of Acr.UserDialogs (the package needs an Android activity): each dialog is one console line.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    internal class ConsoleUserDialogs : IUserDialogs
    {
        public void Toast(ToastConfig config)
        {
            Console.WriteLine($"[toast] {config.Message}");
        }

        /// <summary>
        /// The alert is shown and dismissed with its only button at once.
        /// </summary>
        public Task AlertAsync(string message, string title, string okText)
        {
            Console.WriteLine($"[alert] {title}: {message} [{okText}]");
            return Task.CompletedTask;
        }

        public IProgressDialog Progress(string title, Action onCancel, string cancelText, bool show, MaskType? maskType)
        {
            var dialog = new ConsoleProgressDialog(title);
            if (show)
            {
                dialog.Show();
            }
            return dialog;
        }
    }
}
