/*
 * A XAML-compiled Xamarin.Forms page that creates its own view model, binds it, and asks it to
 * load data each time the page appears.
 */
namespace lordanex.Views {
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ViewCommentPage : global::Xamarin.Forms.ContentPage {
        
        private global::lordanex.ViewModels.ViewCommentViewModel _viewModel;
        
        public ViewCommentPage() {
            this.InitializeComponent();
            _viewModel = new global::lordanex.ViewModels.ViewCommentViewModel();
            // The bindings declared in XAML resolve against this view model.
            BindingContext = _viewModel;
        }
        
        protected override void OnAppearing() {
            // This runs on every appearance, not just the first, with no command parameter.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }
        
        protected override void OnDisappearing() {
            base.OnDisappearing();
        }
    }
}
