/*
 * Xamarin.Forms content page whose layout comes from its compiled XAML counterpart.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class LoadingPage : ContentPage
  {
    public LoadingPage()
    {
      InitializeComponent();
    }
  }
}
