using Newtonsoft.Json;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.ProgressBar;

namespace lordanex.Views
{
    /// <summary>
    /// Represents a ViewPage.xaml.cs of mobile app.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPage : ContentPage
    {
    }
}
