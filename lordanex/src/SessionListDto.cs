/*
 * Holds the settings for one list entry as plain auto-properties with no validation, so any value,
 * including negative or out-of-range numbers, is stored exactly as given. The only logic is in the
 * constructor, which gives WebLink a non-null default. Every other reference-type property,
 * including both option lists, starts as null. Value-type properties start at zero or false, and
 * the nullable ones start as null, which callers can tell apart from an explicit zero.
 */
namespace lordanex
{
    public class SessionListDto
    {
        /// <summary>
        /// Ids such as this one are non-nullable ints, so an id that was never set reads as 0
        /// rather than null.
        /// </summary>
        public int LocationId
        {
            get;
            set;
        }
        public int UplistConfigId
        {
            get;
            set;
        }
        public string UpListKey
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public int ServiceTypeId
        {
            get;
            set;
        }
        public int ServiceTypeCategoryId
        {
            get;
            set;
        }
        public int ReturnGracePeriodTop
        {
            get;
            set;
        }
        public int ReturnGracePeriodBottom
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, unlike most numeric settings here, so an unset value stays null instead of
        /// reading as zero. The same holds for RepsOnPoint, RepsOnPointWeekend, GeoRange, Lat and
        /// Lon.
        /// </summary>
        public int? RotationMinutes
        {
            get;
            set;
        }
        public bool IsRotationActive
        {
            get;
            set;
        }
        public bool IsAnotherRepIsActive
        {
            get;
            set;
        }
        public int? RepsOnPoint
        {
            get;
            set;
        }
        /// <summary>
        /// Stored separately from RepsOnPoint, and nothing in this class derives either value from
        /// the other, so each must be set on its own.
        /// </summary>
        public int? RepsOnPointWeekend
        {
            get;
            set;
        }
        public bool IsRepsOnPointActive
        {
            get;
            set;
        }
        public bool IsWeekend3Days
        {
            get;
            set;
        }
        public bool IsApptActive
        {
            get;
            set;
        }
        public bool IsSourceActive
        {
            get;
            set;
        }
        public string SourceLabel
        {
            get;
            set;
        }
        public bool IsSmsNotifyActive
        {
            get;
            set;
        }
        public bool IsEmailNotifyActive
        {
            get;
            set;
        }
        public bool IsNotifyOnRemoveActive
        {
            get;
            set;
        }
        public bool IsTurnActive
        {
            get;
            set;
        }
        public bool IsRepBrowserAccess
        {
            get;
            set;
        }
        public bool ShowRowCount
        {
            get;
            set;
        }
        public int DisplayOrder
        {
            get;
            set;
        }
        public bool IsEveryUpAndUp
        {
            get;
            set;
        }
        public bool IsJumpList
        {
            get;
            set;
        }
        public bool IsCrmLock
        {
            get;
            set;
        }
        public bool IsDynamicQuestion
        {
            get;
            set;
        }
        public int TreeId
        {
            get;
            set;
        }
        public int MobileTreeId
        {
            get;
            set;
        }
        public int TreeVersion
        {
            get;
            set;
        }
        public bool IsFinanceLink
        {
            get;
            set;
        }
        public bool FinanceRepLock
        {
            get;
            set;
        }
        public bool IsCommentEnabled
        {
            get;
            set;
        }
        public bool IsTrainingEnabled
        {
            get;
            set;
        }
        public int ActivityCount
        {
            get;
            set;
        }
        public int NoOfDays
        {
            get;
            set;
        }
        public bool IsBestPractice
        {
            get;
            set;
        }
        public bool IsPartialBestPractice
        {
            get;
            set;
        }
        public bool IsOnlistOnPoint
        {
            get;
            set;
        }
        public int TimeOffset
        {
            get;
            set;
        }
        /// <summary>
        /// The full and Short strings are independent properties. Nothing here ties a Short value
        /// to its full counterpart or limits its length, so they can disagree if only one is
        /// updated.
        /// </summary>
        public string DynamicYesNo1
        {
            get;
            set;
        }
        public string DynamicYesNo1Short
        {
            get;
            set;
        }
        public string DynamicYesNo2
        {
            get;
            set;
        }
        public string DynamicYesNo2Short
        {
            get;
            set;
        }
        public bool IsFinanceAutoAssign
        {
            get;
            set;
        }
        public bool IsAutoReAssign
        {
            get;
            set;
        }
        public bool IsAdvanceFinance
        {
            get;
            set;
        }
        public bool IsMgrHandOff
        {
            get;
            set;
        }
        public int OppApptTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// GeoRange, Lat and Lon are each nullable on their own, so an instance can carry any one
        /// of them without the others. Nothing here checks that they are set together.
        /// </summary>
        public int? GeoRange
        {
            get;
            set;
        }
        public double? Lat
        {
            get;
            set;
        }
        public double? Lon
        {
            get;
            set;
        }
        public bool IsMobileScanOn
        {
            get;
            set;
        }
        public bool IsFinanceBlindAssign
        {
            get;
            set;
        }
        public int AdvFinTypeId
        {
            get;
            set;
        }
        public int AssignTypeId
        {
            get;
            set;
        }
        public bool IsGuestWaitQueue
        {
            get;
            set;
        }
        public int DataTreeQuestGroupId
        {
            get;
            set;
        }
        public string WebLink
        {
            get;
            set;
        }

        public bool IsSalesUnlock
        {
            get;
            set;
        }

        public int ShiftTypeId
        {
            get;
            set;
        }
        public int PriorityStatusTypeId
        {
            get;
            set;
        }
        public int AdvLunchTypeId
        {
            get;
            set;
        }
        public bool IsAdvLunchRemovable
        {
            get;
            set;
        }
        public int LunchFreqId
        {
            get;
            set;
        }
        /// <summary>
        /// Hour and minute values are plain ints with no range check, so values such as 25 or -1
        /// are accepted and kept unchanged.
        /// </summary>
        public int LunchTimeHour
        {
            get;
            set;
        }
        public int LunchNotifHour
        {
            get;
            set;
        }
        public int LunchNotifMin
        {
            get;
            set;
        }
        public bool IsLunchNotifOn
        {
            get;
            set;
        }
        public int ProgressBarVal
        {
            get;
            set;
        }
        public string LunchNotifMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as null because the constructor does not create it. Code that iterates or adds to
        /// it must check for null or assign a list first, and the same applies to ReturnOptions.
        /// </summary>
        public System.Collections.Generic.List<RemoveDto> RemoveOptions
        {
            get;
            set;
        }
        public System.Collections.Generic.List<ReturnDto> ReturnOptions
        {
            get;
            set;
        }

        /// <summary>
        /// Sets WebLink to the literal "None", so a freshly constructed instance never has a null
        /// WebLink. Any later assignment replaces it, including one that sets it back to null.
        /// </summary>
        public SessionListDto()
        {
            WebLink = "None";
        }
    }
}
