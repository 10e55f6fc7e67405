/*
 * A StackLayout whose children come from its compiled XAML, exposing one bindable DataItem that a
 * page binds one way, from source to control, so report details can be shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportDetailsControl : StackLayout

    {

        public static readonly BindableProperty ReportDetailObjProperty =
            BindableProperty.Create("ReportDetailObj", typeof(Models.DataItem), 
                typeof(ReportChartControl), null, BindingMode.OneWay);
        public Models.DataItem ReportDetailObj
        {
            get => (Models.DataItem)GetValue(ReportDetailObjProperty);
            set => SetValue(ReportDetailObjProperty, value);
        }
        public ReportDetailsControl()
        {
            // Builds the XAML-declared children; it must run before they are used.
            InitializeComponent();
        }

    }
}
