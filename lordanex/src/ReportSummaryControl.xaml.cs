/*
 * A StackLayout built from compiled XAML that holds a selected DataItem as a bindable property for
 * summary display.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportSummaryControl : StackLayout

    {

        /// <summary>
        /// Defaults to null and binds one way, so the control reflects the source and never writes
        /// a selection back.
        /// </summary>
        public static readonly BindableProperty SelectedDetailProperty =
            BindableProperty.Create("SelectedDetail", typeof(Models.DataItem), 
                typeof(ReportSummaryControl), null, BindingMode.OneWay);

        public Models.DataItem SelectedDetail
        {
            get => (Models.DataItem)GetValue(SelectedDetailProperty);
            set => SetValue(SelectedDetailProperty, value);
        }
        public ReportSummaryControl()
        {
            InitializeComponent();

        }

    }
}
