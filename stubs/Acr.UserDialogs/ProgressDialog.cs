// Stand-in for Acr.UserDialogs.IProgressDialog (the package needs an Android activity): called members only.
using System;

namespace Acr.UserDialogs
{
    public interface IProgressDialog
    {
        string Title { get; set; }

        int PercentComplete { get; set; }

        void Show();

        void Hide();
    }

    /// <summary>
    /// Prints "[busy] title" when shown or when the title of a shown dialog changes, and
    /// "[busy] hidden" when a shown dialog is hidden.
    /// </summary>
    internal class ConsoleProgressDialog : IProgressDialog
    {
        private readonly object sync = new object();
        private string title;
        private bool isShowing;

        public ConsoleProgressDialog(string title)
        {
            this.title = title;
        }

        public string Title
        {
            get { return title; }
            set
            {
                lock (sync)
                {
                    if (title == value)
                    {
                        return;
                    }
                    title = value;
                    if (isShowing)
                    {
                        Console.WriteLine($"[busy] {title}");
                    }
                }
            }
        }

        public int PercentComplete { get; set; }

        public void Show()
        {
            lock (sync)
            {
                if (isShowing)
                {
                    return;
                }
                isShowing = true;
                Console.WriteLine($"[busy] {title}");
            }
        }

        public void Hide()
        {
            lock (sync)
            {
                if (!isShowing)
                {
                    return;
                }
                isShowing = false;
                Console.WriteLine("[busy] hidden");
            }
        }
    }
}
