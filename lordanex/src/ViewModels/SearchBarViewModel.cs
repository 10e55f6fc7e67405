/*
 * Adds no state or behaviour of its own to BaseViewModel.
 */
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class SearchBarViewModel : BaseViewModel
    {
        #region Constructor

        public SearchBarViewModel()
        {
        }
        #endregion
    }
}
