using lordanex.Models;
using Xamarin.Forms;

namespace lordanex
{
    /// <summary>
    /// One rep row of the LIST page's collections: the card shows the RepListView given in RepObj.
    /// </summary>
    public partial class CardViewControl : ContentView
    {
        public static readonly BindableProperty RepObjProperty =
            BindableProperty.Create(nameof(RepObj), typeof(RepListView), typeof(CardViewControl), null, BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CardViewControl)bindable).CardGrid.BindingContext = newValue);

        public RepListView RepObj
        {
            get { return (RepListView)GetValue(RepObjProperty); }
            set { SetValue(RepObjProperty, value); }
        }

        public CardViewControl()
        {
            InitializeComponent();
        }
    }
}
