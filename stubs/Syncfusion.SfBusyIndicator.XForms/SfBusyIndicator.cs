// Stand-in for Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator (licensed, no build for this machine): called members only.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    /// <summary>
    /// While IsBusy is true it shows its Title in TextColor; otherwise it shows nothing. The
    /// animation is not drawn.
    /// </summary>
    public class SfBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicator), false, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Color.Default, propertyChanged: OnAppearanceChanged);

        /// <summary>
        /// AnimationType is stored but never drawn here, unlike Syncfusion's indicator, which
        /// animates in the chosen style.
        /// </summary>
        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(AnimationTypes), typeof(SfBusyIndicator), AnimationTypes.ECG);

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public AnimationTypes AnimationType
        {
            get { return (AnimationTypes)GetValue(AnimationTypeProperty); }
            set { SetValue(AnimationTypeProperty, value); }
        }

        private static void OnAppearanceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfBusyIndicator)bindable).UpdateContent();
        }

        private void UpdateContent()
        {
            if (!IsBusy)
            {
                Content = null;
                return;
            }
            var label = Content as Label ?? new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.Text = Title;
            label.TextColor = TextColor;
            Content = label;
        }
    }

    public enum AnimationTypes
    {
        ECG
    }
}
