// Stand-in for Syncfusion.XForms.AvatarView.SfAvatarView (Syncfusion.Core.XForms; licensed, no build for this machine): called members only.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.AvatarView
{
    /// <summary>
    /// A person's avatar: the image when ContentType is Image and an ImageSource is set, otherwise
    /// the initials of AvatarName (for example "Jane Doe" shows "JD", "Jane" shows "J").
    /// </summary>
    public class SfAvatarView : ContentView
    {
        /// <summary>
        /// BorderColor and AvatarSize are only stored. No border or sizing is applied here, unlike
        /// Syncfusion's avatar view.
        /// </summary>
        public static readonly BindableProperty AvatarNameProperty =
            BindableProperty.Create(nameof(AvatarName), typeof(string), typeof(SfAvatarView), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty ContentTypeProperty =
            BindableProperty.Create(nameof(ContentType), typeof(ContentType), typeof(SfAvatarView), ContentType.Default, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(SfAvatarView), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty InitialsColorProperty =
            BindableProperty.Create(nameof(InitialsColor), typeof(Color), typeof(SfAvatarView), Color.Default, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfAvatarView), Color.Default);

        public static readonly BindableProperty AvatarSizeProperty =
            BindableProperty.Create(nameof(AvatarSize), typeof(AvatarSize), typeof(SfAvatarView), AvatarSize.MediumSize);

        public string AvatarName
        {
            get { return (string)GetValue(AvatarNameProperty); }
            set { SetValue(AvatarNameProperty, value); }
        }

        public ContentType ContentType
        {
            get { return (ContentType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public Color InitialsColor
        {
            get { return (Color)GetValue(InitialsColorProperty); }
            set { SetValue(InitialsColorProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public AvatarSize AvatarSize
        {
            get { return (AvatarSize)GetValue(AvatarSizeProperty); }
            set { SetValue(AvatarSizeProperty, value); }
        }

        private static void OnAppearanceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfAvatarView)bindable).UpdateContent();
        }

        private void UpdateContent()
        {
            if (ContentType == ContentType.Image && ImageSource != null)
            {
                var image = Content as Image ?? new Image { Aspect = Aspect.AspectFill };
                image.Source = ImageSource;
                Content = image;
            }
            else
            {
                var label = Content as Label ?? new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.Text = GetInitials(AvatarName);
                label.TextColor = InitialsColor;
                Content = label;
            }
        }

        private static string GetInitials(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }
            var words = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1)
            {
                return words[0].Substring(0, 1).ToUpperInvariant();
            }
            return (words.First().Substring(0, 1) + words.Last().Substring(0, 1)).ToUpperInvariant();
        }
    }

    public enum ContentType
    {
        Default,
        Image
    }

    public enum AvatarSize
    {
        MediumSize
    }
}
