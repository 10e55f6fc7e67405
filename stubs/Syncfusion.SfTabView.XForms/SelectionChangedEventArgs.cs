// Stand-in for Syncfusion.XForms.TabView.SelectionChangedEventArgs (Syncfusion.SfTabView.XForms; licensed, no build for this machine): called members only.
using System;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// Index and NewIndex are both the newly selected tab.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        internal SelectionChangedEventArgs(int previousIndex, int newIndex)
        {
            PreviousIndex = previousIndex;
            NewIndex = newIndex;
        }

        public int Index => NewIndex;

        public int PreviousIndex { get; }

        public int NewIndex { get; }
    }
}
