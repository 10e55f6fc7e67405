// Stand-in for Syncfusion.XForms.TabView.SelectionIndicatorSettings (Syncfusion.SfTabView.XForms; licensed, no build for this machine): called members only.
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// How the selected tab's header is marked.
    /// </summary>
    public class SelectionIndicatorSettings : BindableObject
    {
        /// <summary>
        /// These values are only stored. Nothing here draws an indicator, as Syncfusion's tab view
        /// does.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(SelectionIndicatorPosition), typeof(SelectionIndicatorSettings), SelectionIndicatorPosition.Fill);

        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SelectionIndicatorSettings), 0d);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public SelectionIndicatorPosition Position
        {
            get { return (SelectionIndicatorPosition)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
    }

    public enum SelectionIndicatorPosition
    {
        Fill
    }
}
