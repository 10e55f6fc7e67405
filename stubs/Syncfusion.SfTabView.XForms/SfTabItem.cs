// Stand-in for Syncfusion.XForms.TabView.SfTabItem (Syncfusion.SfTabView.XForms; licensed, no build for this machine): called members only.
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// One tab: its header view and the content shown while it is selected. Both take the tab's
    /// binding context.
    /// </summary>
    public class SfTabItem : BindableObject
    {
        public static readonly BindableProperty HeaderContentProperty =
            BindableProperty.Create(nameof(HeaderContent), typeof(View), typeof(SfTabItem), null, propertyChanged: OnHeaderContentChanged);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfTabItem), null, propertyChanged: OnContentChanged);

        /// <summary>
        /// SelectionColor is only stored. No header is drawn here, so unlike Syncfusion's tab item
        /// the colour never shows.
        /// </summary>
        public static readonly BindableProperty SelectionColorProperty =
            BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default);

        public View HeaderContent
        {
            get { return (View)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public Color SelectionColor
        {
            get { return (Color)GetValue(SelectionColorProperty); }
            set { SetValue(SelectionColorProperty, value); }
        }

        internal SfTabView Owner { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (HeaderContent != null)
            {
                SetInheritedBindingContext(HeaderContent, BindingContext);
            }
            if (Content != null)
            {
                SetInheritedBindingContext(Content, BindingContext);
            }
        }

        private static void OnHeaderContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                SetInheritedBindingContext((View)newValue, bindable.BindingContext);
            }
        }

        private static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (SfTabItem)bindable;
            if (newValue != null)
            {
                SetInheritedBindingContext((View)newValue, item.BindingContext);
            }
            item.Owner?.OnItemContentChanged(item);
        }
    }
}
