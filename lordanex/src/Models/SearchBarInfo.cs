/*
 * Holds a display name and a flag telling whether the current user is present. Each is kept in a
 * private field and written through SetProperty from BaseModel, and the class has no derived
 * members.
 */
using lordanex.Helpers;
using Syncfusion.XForms.AvatarView;
using Xamarin.Forms;

namespace lordanex.Models
{
    public class SearchBarInfo : BaseModel
    {
        #region Private Properties
        private string _friendlyName;
        private bool _isCurrentUserPresent;
        #endregion
        #region Properties

        public string FriendlyName
        {
            get { return _friendlyName; }
            set
            {
                SetProperty(ref _friendlyName, value);
            }
        }

        public bool IsCurrentUserPresent
        {
            get { return _isCurrentUserPresent; }
            set
            {
                SetProperty(ref _isCurrentUserPresent, value);
            }
        }
        #endregion
    }
}
