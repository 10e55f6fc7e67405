/*
 * Models one rep row for list pages and exposes the display values that bindings read. Most
 * setters go through SetProperty from BaseModel. The many read-only getters are recomputed on each
 * read from stored fields, chiefly StatusId, StatusDate, TurnToId, the bookmark flags and
 * ActivePage. ActivePage values "activity", "position" and "status" switch the layout, progress
 * and lock rules. Setting TurnToId or FinanceTurnToId also sets the matching team colour, and
 * RepListViewGroup wraps a list of rows under an upper-cased name for grouped lists.
 */
using Newtonsoft.Json;
using lordanex.Helpers;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.AvatarView;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace lordanex.Models
{
    public class RepListView : BaseModel
    {
        #region Constructor
        public RepListView()
        {

        }

        #endregion

        #region Properties
        #region Shared

        public string TeamColor { get; set; }

        /// <summary>
        /// Reads the main page width on every call and subtracts 140, so a page 400 units wide
        /// gives 260. Application.Current.MainPage must exist when this is read.
        /// </summary>
        public double ScreenWidth
        {
            get
            {
                return Application.Current.MainPage.Width - 140;
            }
        }
        #endregion

        #region Status
      
        public int Id { get; set; }
        public string Initials { get; set; }
        public string FriendlyName { get; set; }
        public string MobileNumber { get; set; }
        public bool IsStatusHistoryView { get; set; }
        public string StatusHistoryTime { get; set; }
        public string StatusHistoryName { get; set; }
        public DateTime? StatusDate { get; set; }
        public DateTime ServerTime { get; set; }
        public bool IsAvatarEnabled { get; set; }
        public bool IsCommentRowVisible { get; set; }
        public int AvatarIndex { get; set; }
        public bool IsTNUAdminForClone { get; set; }
        private string _powerRotationTime;
        public string PowerRotationTime
        {
            get { return _powerRotationTime; }
            set { SetProperty(ref _powerRotationTime, value); }
        }

        private string _avatarLink;
        public string AvatarLink
        {
            get { return _avatarLink; }
            set { SetProperty(ref _avatarLink, value); }
        }

        /// <summary>
        /// An SfAvatarView is built only to hold the chosen ContentType, which is read straight
        /// back. The type is Image only when AvatarIndex is positive, the avatar is enabled and
        /// AvatarLink is non-empty; otherwise it is Default.
        /// </summary>
        public ContentType AvatarType
        {
            get
            {
                var sf = new SfAvatarView
                {
                    ContentType = AvatarIndex > 0 && IsAvatarEnabled && !String.IsNullOrEmpty(AvatarLink) ? ContentType.Image : ContentType.Default
                };

                return sf.ContentType;
            }
        }
        
        #region Locations

        /// <summary>
        /// The field starts at 0 without going through the setter, so FinanceTurnToTeamColor keeps
        /// its "Gray" default until a value is assigned.
        /// </summary>
        private int? _financeTurnToId = 0;
        public int? FinanceTurnToId
        {
            get { return _financeTurnToId; }
            // A null id gets the colour of no rep (Gray).
            set
            {
                SetProperty(ref _financeTurnToId, value);
                FinanceTurnToTeamColor = App.GetRepTeamColor(_financeTurnToId.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Starts at 0 without running the setter, so TurnToTeamColor stays "Gray" until TurnToId
        /// is assigned.
        /// </summary>
        private int? _turnToId = 0;
        public int? TurnToId
        {
            get { return _turnToId; }
            set
            {
                SetProperty(ref _turnToId, value);
                // Same as FinanceTurnToId: a null id gets the colour of no rep.
                TurnToTeamColor = App.GetRepTeamColor(_turnToId.GetValueOrDefault());

            }
        }

        public string TurnToFriendlyName { get; set; }
        public string TurnToAvatarLink { get; set; }

        /// <summary>
        /// A null TurnToId compares as false, so null and 0 both mean no rep intro.
        /// </summary>
        public bool IsRepIntro
        {
            get
            {
                return TurnToId > 0;
            }
        }

        public byte[] ListRowVer { get; set; }

        /// <summary>
        /// Only TurnToAvatarIndex decides the type here, and a null or non-positive index gives
        /// Default.
        /// </summary>
        public ContentType TurnToAvatarType
        {
            get
            {
                var sf = new SfAvatarView
                {
                    ContentType = TurnToAvatarIndex > 0 ? ContentType.Image : ContentType.Default
                };

                return sf.ContentType;
            }
        }

        public string FinanceTurnToFriendlyName { get; set; }
        public string FinanceTurnToAvatarLink { get; set; }

        public ContentType FinanceTurnToAvatarType
        {
            get
            {
                var sf = new SfAvatarView
                {
                    ContentType = FinanceTurnToAvatarIndex > 0 ? ContentType.Image : ContentType.Default
                };

                return sf.ContentType;
            }
        }

        public bool IsStatusDate
        {
            get
            {
                return StatusDate.HasValue;
            }
        }

        /// <summary>
        /// Returns zero when there is no StatusDate. Otherwise it returns the elapsed share of the
        /// time window, as worked out by ComputeProgressTime.
        /// </summary>
        public int Progress
        {
            get
            {
                if (IsStatusDate)
                {
                    return ComputeProgressTime(StatusDate.Value, MaxTimeSpanMin, ActivePage);
                }
                return 0;
            }
        }

        #endregion
        #endregion
        #region Grid Col Width
        /// <summary>
        /// Widens the frame column from 45 to 65 when a rep intro is shown.
        /// </summary>
        public int FrameGridColWidth
        {
            get
            {
                return IsRepIntro ? 65 : 45;
            }
        }

        public Thickness MarginWithIntro
        {
            get
            {
                return IsRepIntro ? new Thickness(10, 3, 0, 0)
                                  : new Thickness(10, 3, 0, 0);
            }
        }

        /// <summary>
        /// True only when avatars are enabled and no rep intro is shown.
        /// </summary>
        public bool IsAvatarEnabledAndNoRepIntro
        {
            get
            {
                return IsAvatarEnabled && !IsRepIntro;
            }
        }

        /// <summary>
        /// Column 2 when an avatar is enabled or a rep intro is shown, else column 1.
        /// ProgressBarGridCol uses the same rule.
        /// </summary>
        public int AvatarGridCol
        {
            get
            {
                return (IsAvatarEnabledAndNoRepIntro || IsRepIntro) ? 2 : 1;
            }
        }

        public string AssignedTeamColor { get; set; } = "Gray";

        /// <summary>
        /// Returns the elapsed percentage of a window that starts at startTime. The window is
        /// maxTimeSpanMin minutes on the activity page and 60 minutes on any other page. Because
        /// startTime is compared with DateTime.UtcNow, it is read as UTC.
        /// </summary>
        static int ComputeProgressTime(DateTime startTime, double maxTimeSpanMin, string activePage)
        {
            double maxMin = activePage == "activity" ? maxTimeSpanMin : 60;
            DateTime endTime = startTime.AddMinutes(maxMin);
            DateTime currentTime = DateTime.UtcNow;

            double remainingMin = (endTime - currentTime).TotalMinutes;
            double windowMin = (endTime - startTime).TotalMinutes;

            // Example: with a start of 10:00, a 60-minute window and a time of 10:15, 45 minutes
            // remain, so 1 - 45/60 = 0.25 gives 25. At 11:30 the result is 150, which is capped to
            // 100 below. A start in the future gives a negative value, which is not raised to 0. A
            // zero window makes the ratio non-finite, and Convert.ToInt32 then throws
            // OverflowException.
            int result = Convert.ToInt32((1 - (remainingMin / windowMin)) * 100);
            return result <= 100 ? result : 100;
        }

        public int ProgressBarGridCol
        {
            get
            {
                return (IsAvatarEnabledAndNoRepIntro || IsRepIntro) ? 2 : 1;
            }
        }

        /// <summary>
        /// Together with ProgressBarGridCol, the bar runs either from column 2 across 3 columns or
        /// from column 1 across 4, so it ends in the same column either way.
        /// </summary>
        public int ProgressBarGridColSpan
        {
            get
            {
                return (IsAvatarEnabledAndNoRepIntro || IsRepIntro) ? 3 : 4;
            }
        }
        #endregion
        #region Row Content 
        public int RowNum { get; set; }

        private string _statusIcon;
        /// <summary>
        /// The getter passes the stored text through DataHelper.ToFontIcons on every read instead
        /// of returning it as stored.
        /// </summary>
        public string StatusIcon
        {
            get
            {
                return DataHelper.ToFontIcons(_statusIcon);
            }
            set
            {
                SetProperty(ref _statusIcon, value);
            }

        }
        /// <summary>
        /// Tests the converted icon that the getter returns, whereas IsBreadCrumbIconPresent tests
        /// its raw field.
        /// </summary>
        public bool IsStatusIconPresent
        {
            get
            {
                return !String.IsNullOrEmpty(StatusIcon);
            }
        }

        private string _breadCrumbIcon;
        public string BreadCrumbIcon
        {
            get
            {
                return DataHelper.ToFontIcons(_breadCrumbIcon);
            }
            set
            {
                SetProperty(ref _breadCrumbIcon, value);
            }
        }
        public bool IsBreadCrumbIconPresent
        {
            get
            {
                return !String.IsNullOrEmpty(_breadCrumbIcon);
            }
        }

        public int StatusId { get; set; }
        public string StatusName { get; set; }

        /// <summary>
        /// Example: StatusId -2 with ActivePage "activity" is true through the second clause.
        /// StatusId 5 on a bookmarked, undated row is false on any page.
        /// </summary>
        public bool IsProgressBar
        {
            get
            {
                // && binds tighter than ||, so this is (positive status other than 41 and not
                // bookmarked) or (negative status or dated, and not -4, on a page other than the
                // position and status pages).
                return StatusId != Defaults.Status.HB_OnOpportunity && !IsBookmark && StatusId > 0 || (StatusId < 0 || IsStatusDate) && StatusId != -4 && (ActivePage != "position" && ActivePage != "status");
            }
        }

        public double LabelFriendlyNameTranslateY
        {
            get
            {
                return GetItemTranslateY(IsProgressBar, IsDescription, "friendlyname");
            }
        }

        public double BreadCrumbIconTranslateY
        {
            get
            {
                return GetItemTranslateY(IsProgressBar, IsDescription, "icon");
            }
        }

        public double LabelHourMinTranslateY
        {
            get
            {
                return GetItemTranslateY(IsProgressBar, IsDescription, "hourmin");
            }
        }
        /// <summary>
        /// Returns an offset only when neither a progress bar nor a description is shown: 12 for
        /// the friendly name, 11 for the icon and -16 for the hour and minute label. Every other
        /// case, an unknown type included, gives 0.
        /// </summary>
        private double GetItemTranslateY(bool isProgressBar, bool isDescription, string type)
        {
            if (!isProgressBar && !isDescription && type == "friendlyname")
            { 
                return 12;
            }

            if (!isProgressBar && !isDescription && type == "icon")
            {
                return 11;
            }

            if (!isProgressBar && !isDescription && type == "hourmin")
            {
                return -16;
            }

            return 0;
        }

        /// <summary>
        /// On the activity page this is true when FinanceTurnToId is positive, or when StatusId is
        /// -3 with no status icon and a positive FinanceLockType. On the position page only a
        /// positive FinanceTurnToId counts. A null FinanceTurnToId compares as false.
        /// </summary>
        public bool IsAssigned
        {
            get
            {
                return (StatusId == -3 && !IsStatusIconPresent && ActivePage == "activity" && FinanceLockType > 0)
                    || (ActivePage == "activity" && FinanceTurnToId > 0)
                    || (ActivePage == "position" && FinanceTurnToId > 0);
            }
        }
        /// <summary>
        /// Requires that there is no progress bar, so a row never shows the progress bar and the
        /// description together.
        /// </summary>
        public bool IsDescription
        {
            get
            {
                return !IsProgressBar && !String.IsNullOrEmpty(Description);
            }
        }

        private bool _isOnHold;
        public bool IsOnHold
        {
            get { return _isOnHold; }
            set { SetProperty(ref _isOnHold, value); }
        }

        private bool _isCrmLock;
        public bool IsCrmLock
        {
            get { return _isCrmLock; }
            set { SetProperty(ref _isCrmLock, value); }
        }

        private bool _isNotOnHold;
        public bool IsNotOnHold
        {
            get { return _isNotOnHold; }
            set { SetProperty(ref _isNotOnHold, value); }
        }

        /// <summary>
        /// Spans two rows only when an icon is present, there is no StatusDate and StatusId is 0;
        /// otherwise it spans one.
        /// </summary>
        public int StatusIconGridRowSpan
        {
            get
            {
                if (IsStatusIconPresent && !IsStatusDate && StatusId == 0)
                {
                    return 2;
                }
                return 1;
            }
        }


        /// <summary>
        /// StatusId -1 or -2 returns the red value first, before the progress bar check runs.
        /// </summary>
        public Color TempIconColor
        {
            get
            {
                var greyColor = Color.FromHex("#54565b");
                var darkGreyColor = Color.FromHex("#54565b");
                var redColor = Color.FromHex("#ff2424");

                if (StatusId == -1 || StatusId == -2)
                {
                    return redColor;
                }
                else if (IsProgressBar && StatusId != -1 && StatusId != 2 && StatusId != -3)
                {
                    return greyColor;
                }
                else
                {
                    return darkGreyColor;
                }
            }
        }

        public bool IsRowNum { get; set; } = true;

        private string _comment;
        public string Comment
        {
            get { return _comment; }
            // A non-empty comment sets IsCommentRowVisible to false and IsNoCommentRowVisible to
            // true, and a null or empty comment does the reverse. Both are plain properties,
            // written after SetProperty runs for Comment.
            set
            {
                SetProperty(ref _comment, value);

                if (!String.IsNullOrEmpty(_comment))
                {
                    IsCommentRowVisible = false;
                    IsNoCommentRowVisible = true;
                }
                else
                {
                    IsCommentRowVisible = true;
                    IsNoCommentRowVisible = false;
                }
            }
        }

        /// <summary>
        /// Starts true while IsCommentRowVisible starts false, which is the same pair that a null
        /// comment produces.
        /// </summary>
        public bool IsNoCommentRowVisible { get; set; } = true;
        public object RowData { get; set; }
        public string Description { get; set; } = string.Empty;

        private int _leapFrogTypeId;
        public int LeapFrogTypeId
        {
            get { return _leapFrogTypeId; }
            set { SetProperty(ref _leapFrogTypeId, value); }
        }

        private int _listHistoryId;
        public int ListHistoryId
        {
            get { return _listHistoryId; }
            set { SetProperty(ref _listHistoryId, value); }
        }

        private string _guestFirstName;
        public string GuestFirstName
        {
            get { return _guestFirstName; }
            set { SetProperty(ref _guestFirstName, value); }
        }

        private string _guestLastName;
        public string GuestLastName
        {
            get { return _guestLastName; }
            set { SetProperty(ref _guestLastName, value); }
        }

        /// <summary>
        /// Trim removes the gap when one part is missing, so a first name alone gives just that
        /// name. Both null gives an empty string.
        /// </summary>
        public string GuestFullName
        {
            get
            {
                return $"{GuestFirstName} {GuestLastName}".Trim();
            }
        }

        private string _guestComment;
        public string GuestComment
        {
            get { return _guestComment; }
            set { SetProperty(ref _guestComment, value); }
        }

        #endregion

        #region Position Page Design
        public int PositionCount { get; set; }

        private bool _isFirst;
        public bool IsFirst
        {
            get { return _isFirst; }
            set
            {
                SetProperty(ref _isFirst, value);
            }
        }

        private bool _isLast;
        public bool IsLast
        {
            get { return _isLast; }
            set
            {
                SetProperty(ref _isLast, value);
            }
        }

        private bool _isFixedBookmark;
        public bool IsFixedBookmark
        {
            get
            {
                return _isFixedBookmark;
            }
            set
            {
                SetProperty(ref _isFixedBookmark, value);
            }
        }

        private bool _isFloatBookmark;
        public bool IsFloatBookmark
        {
            get
            {
                return _isFloatBookmark;
            }
            set
            {
                SetProperty(ref _isFloatBookmark, value);
            }
        }
        private bool _isBookmark;
        public bool IsBookmark
        {
            get
            {
                return _isBookmark;
            }
            set
            {
                SetProperty(ref _isBookmark, value);
            }
        }

        private int _holdPosition;
        public int HoldPosition
        {
            get { return _holdPosition; }
            set { SetProperty(ref _holdPosition, value); }
        }

        /// <summary>
        /// The float flag takes precedence over the fixed flag. A row with neither flag gets the
        /// third value.
        /// </summary>
        public Color BookmarkColor
        {
            get
            {
                return IsFloatBookmark ? Color.FromHex("#55b4e6")
                                       : IsFixedBookmark ? Color.FromHex("#231f20")
                                                         : Color.FromHex("#586772");
            }

        }

        private string _activePage;
        public string ActivePage
        {
            get { return _activePage; }
            set { SetProperty(ref _activePage, value); }
        }

        /// <summary>
        /// Shown when any of the three bookmark flags is set.
        /// </summary>
        public bool IsBookmarkVisible
        {
            get
            {
                return IsBookmark || IsFixedBookmark || IsFloatBookmark;
            }
        }

        /// <summary>
        /// Moves the bookmark 3 to the left with a rep intro and 5 to the right without one.
        /// </summary>
        public double BookmarkTranslationX
        {
            get { return IsRepIntro ? -3 : 5; }
        }
        private int _financeLockType;
        public int FinanceLockType
        {
            get { return _financeLockType; }
            set { SetProperty(ref _financeLockType, value); }
        }

        private bool _isCommentVisible;
        public bool IsCommentVisible
        {
            get { return _isCommentVisible; }
            set { SetProperty(ref _isCommentVisible, value); }
        }

        private bool _isMoreVisible;
        public bool IsMoreVisible
        {
            get { return _isMoreVisible; }
            set { SetProperty(ref _isMoreVisible, value); }
        }

        private bool _isMoveVisible;
        public bool IsMoveVisible
        {
            get { return _isMoveVisible; }
            set { SetProperty(ref _isMoveVisible, value); }
        }

        private bool _isOnPoint;
        public bool IsOnPoint
        {
            get { return _isOnPoint; }
            set { SetProperty(ref _isOnPoint, value); }
        }

        private bool _isSelection;
        public bool IsSelection
        {
            get { return _isSelection; }
            set { SetProperty(ref _isSelection, value); }
        }

        /// <summary>
        /// The getter works out the colour from IsSelection and IsOnPoint and does not read
        /// _frameColor. A row on point and not selected gets the highlight value; anything else
        /// gets Transparent.
        /// </summary>
        private Color _frameColor;
        public Color FrameColor
        {
            get
            {
                return IsSelection ? Color.Transparent : IsOnPoint ? Color.FromHex("#D9EDFA") : Color.Transparent;
            }
            set { SetProperty(ref _frameColor, value); }
        }

        private Color _textColor;
        public Color TextColor
        {
            get
            {
                // Returns a fixed value when the row is on point and not selected; otherwise
                // returns whatever was last set.
                return !IsSelection && IsOnPoint ? Color.FromHex("#231F20") : _textColor;
            }
            set { SetProperty(ref _textColor, value); }
        }

        private int _opporunityTypeId;
        public int OpportunityTypeId
        {
            get
            {
                return _opporunityTypeId;
            }
            set
            {
                SetProperty(ref _opporunityTypeId, value);
            }
        }

        private int _mgrId;
        public int MgrId
        {
            get
            {
                return _mgrId;
            }
            set
            {
                SetProperty(ref _mgrId, value);
            }
        }

        public bool IsMgrIntro
        {
            get
            {
                return MgrId > 0;
            }
        }

        private string _mgrIntroIcon;
        public string MgrIntroIcon
        {
            get
            {
                // The getter always converts the fixed key "--IconMgrIntro" and does not read
                // _mgrIntroIcon.
                return DataHelper.ToFontIcons("--IconMgrIntro");
            }
            set
            {
                SetProperty(ref _mgrIntroIcon, value);
            }
        }

        private string _holdBy;
        public string HoldBy
        {
            get
            {
                return _holdBy;
            }
            set
            {
                SetProperty(ref _holdBy, value);
            }
        }

        /// <summary>
        /// Defaults to 60, the same window that ComputeProgressTime uses on pages other than
        /// activity.
        /// </summary>
        private double _maxTimeSpanMin = 60;
        public double MaxTimeSpanMin
        {
            get { return _maxTimeSpanMin; }
            set { SetProperty(ref _maxTimeSpanMin, value); }
        }

        /// <summary>
        /// This property and NotRepIntroIsLock differ only in IsRepIntro, so at most one of them is
        /// true. Both need the activity page and a row that is on hold or has IsCrmLock set.
        /// </summary>
        public bool IsRepIntroIsLock
        {
            get
            {
                return IsRepIntro && ((IsOnHold || IsCrmLock) && ActivePage == "activity");
            }
        }

        public bool NotRepIntroIsLock
        {
            get
            {
                return !IsRepIntro && ((IsOnHold || IsCrmLock) && ActivePage == "activity");
            }
        }


        /// <summary>
        /// Shifts the finance avatar 28 to the right when MgrId is not positive.
        /// </summary>
        public double FinanceTurnAvatarTranslationX
        {
            get { return !IsMgrIntro ? 28 : 0; }
        }

        /// <summary>
        /// 10 on the position page and 15 on every other page, a null ActivePage included.
        /// </summary>
        public double FinanceTurnAvatarTranslationY
        {
            get { return ActivePage == "position" ? 10 : 15; }
        }
        #endregion
        #region Event Methods
        CalendarInlineEvent _calInLineEvent;
        public CalendarInlineEvent CalInLineEvent
        {
            get { return _calInLineEvent; }
            set
            {
                SetProperty(ref _calInLineEvent, value);
            }
        }

        /// <summary>
        /// Builds a new object on each read, so it is a snapshot that later changes to ActivePage
        /// or StatusDate do not update.
        /// </summary>
        public DateTimeActivePage DateTimeActivePage
        {
            get
            {
                return new DateTimeActivePage { ActivePage = ActivePage, DateTime = StatusDate };
            }
        }
        #endregion

        #region Notif
        private MobileNotificationAuditDto _mobileNotifAuditDto;
        public MobileNotificationAuditDto MobileNotifAuditDto
        {
            get { return _mobileNotifAuditDto; }
            set { SetProperty(ref _mobileNotifAuditDto, value); }
        }

        #endregion

        #endregion
        #region Private props

        /// <summary>
        /// Both team colours stay "Gray" until the TurnToId or FinanceTurnToId setter replaces
        /// them.
        /// </summary>
        public string FinanceTurnToTeamColor { get; set; } = "Gray";

        public string TurnToTeamColor { get; set; } = "Gray";

        /// <summary>
        /// Starting at 0 makes TurnToAvatarType and FinanceTurnToAvatarType return Default until an
        /// index is set.
        /// </summary>
        public int? TurnToAvatarIndex { get; set; } = 0;

        public int? FinanceTurnToAvatarIndex { get; set; } = 0;

        #endregion
    }

    public class RepListViewGroup : List<RepListView>
    {
        public string Name { get; private set; }

        /// <summary>
        /// The list constructor copies the rows, so later changes to repListViews do not reach the
        /// group. The name must not be null, because it is upper-cased.
        /// </summary>
        public RepListViewGroup(string name, List<RepListView> repListViews)
            :base(repListViews)
        {
            this.Name = name.ToUpper();
        }

        /// <summary>
        /// Returns the upper-cased name, so "queue" becomes "QUEUE".
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
