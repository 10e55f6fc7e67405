/*
 * Models the search bar for one list and works out its layout from the tag name, the available
 * count and the current user's avatar state. TagName decides whether the avatar and the add button
 * show. Those two flags pick the grid column and span, and AvailableCount enables the button. The
 * colour and opacity getters combine IsCurrentUserPresent with CurrentUserAvatarType.
 */
using lordanex.Helpers;
using Syncfusion.XForms.AvatarView;
using System.Collections.Generic;
using Xamarin.Forms;


namespace lordanex.Models
{
    public class SearchBarView : BaseModel
    {
        #region Private Properties
        private int _availableCount;
        private string _tagName;
        private string _displayName;
        private bool _isCurrentUserPresent;
        #endregion
        #region Properties

        public int AvailableCount
        {
            get { return _availableCount; }
            set { SetProperty(ref _availableCount, value); }
        }

        public string TagName
        {
            get { return _tagName; }
            set { SetProperty(ref _tagName, value); }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { SetProperty(ref _displayName, value); }
        }

        /// <summary>
        /// Hidden only for the "event" and "addrep" tags, so a null tag still shows it.
        /// </summary>
        public bool IsAvatarVisible
        {
            get
            {
                return _tagName != "event" && _tagName != "addrep";
            }
        }

        public bool IsAddBtnVisible
        {
            get
            {
                return _tagName == "position" || _tagName == "activity" || _tagName == "queue" || _tagName == "event";
            }
        }

        /// <summary>
        /// The "event" tag enables the button even when nothing is available. Every other tag needs
        /// a positive AvailableCount.
        /// </summary>
        public bool IsAddBtnEnabled
        {
            get
            {
                return AvailableCount > 0 || _tagName == "event";
            }
        }

        /// <summary>
        /// Column 1 whenever the add button shows and column 0 otherwise. The avatar flag does not
        /// change the column.
        /// </summary>
        public int SearchBarGridCol
        {
            get
            {
                if (IsAddBtnVisible && IsAvatarVisible)
                {
                    return 1;
                }
                else if (IsAddBtnVisible && !IsAvatarVisible)
                {
                    return 1;
                }
                else if (!IsAddBtnVisible && IsAvatarVisible)
                {
                    return 0;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Each hidden element adds one column to the span: both shown gives 1, one hidden gives 2
        /// and both hidden gives 3. For example, "event" shows the button but no avatar, so the bar
        /// sits in column 1 spanning 2; "addrep" hides both, so it sits in column 0 spanning 3.
        /// </summary>
        public int SearchBarGridColSpan
        {
            get
            {
                if (IsAddBtnVisible && IsAvatarVisible)
                {
                    return 1;
                }
                else if (IsAddBtnVisible && !IsAvatarVisible)
                {
                    return 2;
                }
                else if (!IsAddBtnVisible && IsAvatarVisible)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }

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

        public ContentType CurrentUserAvatarType { get; set; }

        public Color InitialsColor
        {
            get
            {
                return IsCurrentUserPresent && CurrentUserAvatarType == ContentType.Default ? Color.FromHex("#2196F3")
                    : Color.FromHex("#231f20");
            }
        }

        /// <summary>
        /// Full opacity when the user is present or the avatar type is neither Image nor Default;
        /// otherwise it is dimmed to 0.3.
        /// </summary>
        public double ImageOpacity
        {
            get
            {
                return IsCurrentUserPresent || (CurrentUserAvatarType != ContentType.Image && CurrentUserAvatarType != ContentType.Default) ? 1 : 0.3;
            }
        }

        public Color InitialsBorderColor
        {
            get
            {
                return IsCurrentUserPresent && CurrentUserAvatarType == ContentType.Default ? Color.FromHex("#2196F3")
                    : Color.FromHex("#f5f5f5");

            }
        }

        /// <summary>
        /// DisplayName "Queue" gives "Search Queue List", while a null name leaves a double space.
        /// </summary>
        public string WaterMark
        {
            get
            {
                return $"Search {DisplayName} List";
            }
        }
        #endregion
    }
}
