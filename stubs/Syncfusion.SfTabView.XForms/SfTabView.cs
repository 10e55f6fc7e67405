// Stand-in for Syncfusion.XForms.TabView.SfTabView (Syncfusion.SfTabView.XForms; licensed, no build for this machine): called members only.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// Holds its tabs in Items and shows the Content of the selected tab as its own content. Every
    /// tab's header and content share the tab view's binding context, shown or not. Changing
    /// SelectedIndex to an existing tab raises SelectionChanged; an index set before that tab is
    /// added selects it quietly once it arrives.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);

        /// <summary>
        /// TabHeaderPosition, DisplayMode, EnableSwiping and VisibleHeaderCount are only stored.
        /// This stub draws no header strip and handles no swipe, unlike Syncfusion's tab view.
        /// </summary>
        public static readonly BindableProperty TabHeaderPositionProperty =
            BindableProperty.Create(nameof(TabHeaderPosition), typeof(TabHeaderPosition), typeof(SfTabView), TabHeaderPosition.Bottom);

        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create(nameof(DisplayMode), typeof(TabDisplayMode), typeof(SfTabView), TabDisplayMode.ImageWithText);

        public static readonly BindableProperty EnableSwipingProperty =
            BindableProperty.Create(nameof(EnableSwiping), typeof(bool), typeof(SfTabView), true);

        public static readonly BindableProperty VisibleHeaderCountProperty =
            BindableProperty.Create(nameof(VisibleHeaderCount), typeof(double), typeof(SfTabView), 0d);

        public static readonly BindableProperty SelectionIndicatorSettingsProperty =
            BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfTabView), null);

        public SfTabView()
        {
            Items = new ObservableCollection<SfTabItem>();
            Items.CollectionChanged += OnItemsChanged;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public ObservableCollection<SfTabItem> Items { get; }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public TabHeaderPosition TabHeaderPosition
        {
            get { return (TabHeaderPosition)GetValue(TabHeaderPositionProperty); }
            set { SetValue(TabHeaderPositionProperty, value); }
        }

        public TabDisplayMode DisplayMode
        {
            get { return (TabDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public bool EnableSwiping
        {
            get { return (bool)GetValue(EnableSwipingProperty); }
            set { SetValue(EnableSwipingProperty, value); }
        }

        public double VisibleHeaderCount
        {
            get { return (double)GetValue(VisibleHeaderCountProperty); }
            set { SetValue(VisibleHeaderCountProperty, value); }
        }

        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get { return (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); }
            set { SetValue(SelectionIndicatorSettingsProperty, value); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in Items)
            {
                SetInheritedBindingContext(item, BindingContext);
            }
        }

        /// <summary>
        /// Called by a tab whose Content was replaced, so a selected tab shows its new content.
        /// </summary>
        internal void OnItemContentChanged(SfTabItem item)
        {
            ShowSelectedItem();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (SfTabItem item in e.OldItems)
                {
                    item.Owner = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (SfTabItem item in e.NewItems)
                {
                    item.Owner = this;
                    SetInheritedBindingContext(item, BindingContext);
                }
            }
            ShowSelectedItem();
        }

        private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var tabView = (SfTabView)bindable;
            var previousIndex = (int)oldValue;
            var newIndex = (int)newValue;

            tabView.ShowSelectedItem();
            if (newIndex >= 0 && newIndex < tabView.Items.Count)
            {
                tabView.SelectionChanged?.Invoke(tabView, new SelectionChangedEventArgs(previousIndex, newIndex));
            }
        }

        private void ShowSelectedItem()
        {
            var index = SelectedIndex;
            var content = index >= 0 && index < Items.Count ? Items[index].Content : null;
            if (Content != content)
            {
                Content = content;
            }
        }
    }

    public enum TabHeaderPosition
    {
        Bottom
    }

    public enum TabDisplayMode
    {
        ImageWithText
    }
}
