/*
 * Holds a user's profile values, each stored in a private field and written through SetProperty
 * from BaseModel. AvatarType is the only derived member: on each read it picks Image or Default
 * from AvatarIndex, IsAvatarEnabled and AvatarLink.
 */
using Newtonsoft.Json;
using Syncfusion.XForms.AvatarView;
using Xamarin.Forms;

namespace lordanex.Models
{
    public class UserDetail : BaseModel
    {
        #region Private Properties
        private int _id;
        private string _friendlyName;
        private string _teamColor;
        private int _avatarIndex;
        private bool _isAvatarEnabled;
        private string _avatarLink;
        private string _locationName;
        private string _guestFirstName;
        private string _guestLastName;
        private string _guestComment;
        #endregion

        #region Properties
        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { SetProperty(ref _friendlyName, value); }
        }

        public string TeamColor
        {
            get { return _teamColor; }
            set { SetProperty(ref _teamColor, value); }
        }

        /// <summary>
        /// Only a value above 0 can yield an Image avatar type. The initial value of 0 gives
        /// Default.
        /// </summary>
        public int AvatarIndex
        {
            get { return _avatarIndex; }
            set { SetProperty(ref _avatarIndex, value); }
        }

        public string AvatarLink
        {
            get { return _avatarLink; }
            set { SetProperty(ref _avatarLink, value); }
        }

        /// <summary>
        /// Starts false, so AvatarType stays Default until this is set, whatever the index and link
        /// are.
        /// </summary>
        public bool IsAvatarEnabled
        {
            get { return _isAvatarEnabled; }
            set { SetProperty(ref _isAvatarEnabled, value); }
        }

        /// <summary>
        /// Follows the same rule as RepListView.AvatarType: Image needs a positive AvatarIndex,
        /// IsAvatarEnabled and a non-empty AvatarLink. For example, index 3, enabled and with a
        /// link gives Image, while the same with an empty link gives Default. The SfAvatarView
        /// exists only to carry the chosen ContentType back out.
        /// </summary>
        public ContentType AvatarType
        {
            get
            {
                var sf = new SfAvatarView
                {
                    ContentType = AvatarIndex > 0 && IsAvatarEnabled && !string.IsNullOrEmpty(AvatarLink) ? ContentType.Image : ContentType.Default
                };

                return sf.ContentType;
            }
        }

        public string LocationName
        {
            get { return _locationName; }
            set { SetProperty(ref _locationName, value); }
        }

        public string GuestFirstName
        {
            get { return _guestFirstName; }
            set { SetProperty(ref _guestFirstName, value); }
        }

        public string GuestLastName
        {
            get { return _guestLastName; }
            set { SetProperty(ref _guestLastName, value); }
        }

        public string GuestComment
        {
            get { return _guestComment; }
            set { SetProperty(ref _guestComment, value); }
        }
        #endregion
    }
}
