/*
 * Defines plain data shapes that Newtonsoft.Json fills from camelCase JSON or writes back to it.
 * The first is a large settings record for one list. The second holds one person's details along
 * with location and list keys, and the third is a small id and name pair. Every property has a
 * JsonProperty attribute, so the JSON key comes from the attribute string, not the C# name, and
 * renaming a property leaves the wire format unchanged. The types hold no logic and share no
 * state; beyond plain storage, the only behaviour is one default value in Reps.
 */
using System;
using Newtonsoft.Json;
using lordanex.Models;

namespace lordanex {
    /// <summary>
    /// Holds one list's configuration as deserialized from JSON. Properties left out of the payload
    /// keep their CLR defaults (0, false, null, DateTime.MinValue), so a caller cannot tell a
    /// missing flag from a false one. A JSON null sent for a non-nullable int, bool, double or
    /// DateTime property makes Newtonsoft throw during deserialization. Among the value-typed
    /// properties, only LinkFinListId and IsAutoReAssign accept null.
    /// </summary>
    public class List {
        /// <summary>
        /// On read, Newtonsoft tries an exact key match and then a case-insensitive one, so
        /// "LocationId" in the payload would also bind here. On write, it always emits the exact
        /// casing given in the attribute.
        /// </summary>
        [JsonProperty("locationId")]
        public int LocationId { get; set; }
        
        [JsonProperty("uplistConfigId")]
        public int UplistConfigId { get; set; }
        
        [JsonProperty("listName")]
        public string ListName { get; set; }
        
        [JsonProperty("serviceTypeId")]
        public int ServiceTypeId { get; set; }
        
        [JsonProperty("visitTypeId")]
        public int VisitTypeId { get; set; }
        
        [JsonProperty("returnGracePeriodTop")]
        public int ReturnGracePeriodTop { get; set; }
        
        [JsonProperty("returnGracePeriodBottom")]
        public int ReturnGracePeriodBottom { get; set; }
        
        [JsonProperty("isAnotherRepIsActive")]
        public bool IsAnotherRepIsActive { get; set; }
        
        [JsonProperty("repsOnPoint")]
        public int RepsOnPoint { get; set; }
        
        [JsonProperty("isApptActive")]
        public bool IsApptActive { get; set; }
        
        /// <summary>
        /// Typed as object, so Newtonsoft stores whatever the JSON holds: null, a boxed primitive,
        /// or a JToken for a nested object or array. Code that reads it must check the runtime type
        /// before casting, unlike Created and Updated, which are parsed straight into DateTime.
        /// </summary>
        [JsonProperty("zapDate")]
        public object ZapDate { get; set; }
        
        [JsonProperty("resetDate")]
        public object ResetDate { get; set; }
        
        [JsonProperty("isCustomReturnActive")]
        public bool IsCustomReturnActive { get; set; }
        
        [JsonProperty("customReturnLabel")]
        public string CustomReturnLabel { get; set; }
        
        [JsonProperty("isSourceActive")]
        public bool IsSourceActive { get; set; }
        
        /// <summary>
        /// Typed as object like ZapDate, so it can hold a string, a number or a JToken; a reader
        /// cannot assume it is a string, unlike CustomReturnLabel.
        /// </summary>
        [JsonProperty("sourceLabel")]
        public object SourceLabel { get; set; }
        
        /// <summary>
        /// These times are kept as raw strings, so no time format is checked on deserialization,
        /// and any parsing falls to the code that reads them.
        /// </summary>
        [JsonProperty("notificationStartTime")]
        public string NotificationStartTime { get; set; }
        
        [JsonProperty("notificationEndTime")]
        public string NotificationEndTime { get; set; }
        
        [JsonProperty("isSmsNotifyActive")]
        public bool IsSmsNotifyActive { get; set; }
        
        [JsonProperty("isEmailNotifyActive")]
        public bool IsEmailNotifyActive { get; set; }
        
        [JsonProperty("isNotifyOnRemoveActive")]
        public bool IsNotifyOnRemoveActive { get; set; }
        
        [JsonProperty("isTurnActive")]
        public bool IsTurnActive { get; set; }
        
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }
        
        /// <summary>
        /// Newtonsoft parses an ISO date string into this DateTime. The Kind follows the text: a
        /// trailing Z gives Utc, an explicit offset is converted to Local, and no zone gives
        /// Unspecified. This matters when comparing it with Updated or the local clock.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; }
        
        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }
        
        [JsonProperty("updated")]
        public DateTime Updated { get; set; }
        
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }
        
        [JsonProperty("zappedBy")]
        public object ZappedBy { get; set; }
        
        [JsonProperty("resetBy")]
        public string ResetBy { get; set; }
        
        [JsonProperty("isRepBrowserAccess")]
        public bool IsRepBrowserAccess { get; set; }
        
        [JsonProperty("showRowCount")]
        public bool ShowRowCount { get; set; }
        
        [JsonProperty("displayOrder")]
        public int DisplayOrder { get; set; }
        
        [JsonProperty("isEveryUpAndUp")]
        public bool IsEveryUpAndUp { get; set; }
        
        [JsonProperty("isJumpList")]
        public bool IsJumpList { get; set; }
        
        [JsonProperty("isCrmLock")]
        public bool IsCrmLock { get; set; }
        
        [JsonProperty("isDynamicQuestion")]
        public bool IsDynamicQuestion { get; set; }
        
        [JsonProperty("dataTreeId")]
        public int DataTreeId { get; set; }
        
        [JsonProperty("timeOffset")]
        public int TimeOffset { get; set; }
        
        [JsonProperty("isFinanceLink")]
        public bool IsFinanceLink { get; set; }
        
        [JsonProperty("financeRepLock")]
        public bool FinanceRepLock { get; set; }
        
        [JsonProperty("isCommentEnabled")]
        public bool IsCommentEnabled { get; set; }
        
        [JsonProperty("isTrainingEnabled")]
        public bool IsTrainingEnabled { get; set; }
        
        [JsonProperty("noOfDays")]
        public int NoOfDays { get; set; }
        
        [JsonProperty("isBestPractice")]
        public bool IsBestPractice { get; set; }
        
        [JsonProperty("isPartialBestPractice")]
        public bool IsPartialBestPractice { get; set; }
        
        [JsonProperty("isOnlistOnPoint")]
        public bool IsOnlistOnPoint { get; set; }
        
        [JsonProperty("isOffSiteCrmAmUnLock")]
        public bool IsOffSiteCrmAmUnLock { get; set; }
        
        [JsonProperty("isManufacturer")]
        public bool IsManufacturer { get; set; }
        
        [JsonProperty("isSalesTypeCat1")]
        public bool IsSalesTypeCat1 { get; set; }
        
        [JsonProperty("isSalesTypeCat2")]
        public bool IsSalesTypeCat2 { get; set; }
        
        [JsonProperty("isDynamicQuestion2")]
        public bool IsDynamicQuestion2 { get; set; }
        
        [JsonProperty("isFinanceAutoAssign")]
        public bool IsFinanceAutoAssign { get; set; }
        
        [JsonProperty("isMgrHandOff")]
        public bool IsMgrHandOff { get; set; }
        
        [JsonProperty("isFinanceBlindAssign")]
        public bool IsFinanceBlindAssign { get; set; }
        
        [JsonProperty("rotation")]
        public int Rotation { get; set; }
        
        /// <summary>
        /// Seven per-day strings, Sunday through Saturday, with a matching Off set starting at
        /// RotationOffSun. They are stored verbatim, so whatever format the server puts inside them
        /// is left for consuming code to interpret.
        /// </summary>
        [JsonProperty("rotationSun")]
        public string RotationSun { get; set; }
        
        [JsonProperty("rotationMon")]
        public string RotationMon { get; set; }
        
        [JsonProperty("rotationTue")]
        public string RotationTue { get; set; }
        
        [JsonProperty("rotationWed")]
        public string RotationWed { get; set; }
        
        [JsonProperty("rotationThu")]
        public string RotationThu { get; set; }
        
        [JsonProperty("rotationFri")]
        public string RotationFri { get; set; }
        
        [JsonProperty("rotationSat")]
        public string RotationSat { get; set; }
        
        [JsonProperty("rotationOffSun")]
        public string RotationOffSun { get; set; }
        
        [JsonProperty("rotationOffMon")]
        public string RotationOffMon { get; set; }
        
        [JsonProperty("rotationOffTue")]
        public string RotationOffTue { get; set; }
        
        [JsonProperty("rotationOffWed")]
        public string RotationOffWed { get; set; }
        
        [JsonProperty("rotationOffThu")]
        public string RotationOffThu { get; set; }
        
        [JsonProperty("rotationOffFri")]
        public string RotationOffFri { get; set; }
        
        [JsonProperty("rotationOffSat")]
        public string RotationOffSat { get; set; }
        
        [JsonProperty("oppApptTypeId")]
        public int OppApptTypeId { get; set; }
        
        [JsonProperty("geoRange")]
        public int GeoRange { get; set; }
        
        /// <summary>
        /// Declared as double, so a JSON number with a fraction keeps it. A JSON integer such as 40
        /// also deserializes here, as 40.0, without error.
        /// </summary>
        [JsonProperty("lat")]
        public double Lat { get; set; }
        
        [JsonProperty("lon")]
        public double Lon { get; set; }
        
        [JsonProperty("isMobileScanOn")]
        public bool IsMobileScanOn { get; set; }
        
        [JsonProperty("isDynQActive")]
        public bool IsDynQActive { get; set; }
        
        [JsonProperty("combineListId")]
        public int CombineListId { get; set; }
        
        /// <summary>
        /// These int properties ending in BM, together with the DynQ ones, arrive as plain
        /// integers; nothing in this class limits their range or checks them against each other.
        /// </summary>
        [JsonProperty("q31BM")]
        public int Q31BM { get; set; }
        
        [JsonProperty("q32BM")]
        public int Q32BM { get; set; }
        
        [JsonProperty("q33BM")]
        public int Q33BM { get; set; }
        
        [JsonProperty("mgrIntroBM")]
        public int MgrIntroBM { get; set; }
        
        [JsonProperty("dynQ1BM")]
        public int DynQ1BM { get; set; }
        
        [JsonProperty("dynQ2BM")]
        public int DynQ2BM { get; set; }
        
        [JsonProperty("dynQ3BM")]
        public int DynQ3BM { get; set; }
        
        [JsonProperty("dynQ4BM")]
        public int DynQ4BM { get; set; }
        
        [JsonProperty("titleOptionsId")]
        public int TitleOptionsId { get; set; }
        
        [JsonProperty("titleOptionsName")]
        public string TitleOptionsName { get; set; }
        
        [JsonProperty("guidelineId")]
        public int GuidelineId { get; set; }
        
        [JsonProperty("assignTypeId")]
        public int AssignTypeId { get; set; }
        
        [JsonProperty("isGuestWaitQueue")]
        public bool IsGuestWaitQueue { get; set; }
        
        [JsonProperty("dataTreeQuestGroupId")]
        public int DataTreeQuestGroupId { get; set; }
        
        [JsonProperty("isSalesUnlock")]
        public bool IsSalesUnlock { get; set; }
        
        [JsonProperty("shiftTypeId")]
        public int ShiftTypeId { get; set; }
        
        [JsonProperty("priorityStatusTypeId")]
        public int PriorityStatusTypeId { get; set; }
        
        [JsonProperty("advLunchTypeId")]
        public int AdvLunchTypeId { get; set; }
        
        [JsonProperty("isAdvLunchRemovable")]
        public bool IsAdvLunchRemovable { get; set; }
        
        [JsonProperty("lunchFreqId")]
        public int LunchFreqId { get; set; }
        
        [JsonProperty("lunchTimeHour")]
        public int LunchTimeHour { get; set; }
        
        [JsonProperty("lunchNotifHour")]
        public int LunchNotifHour { get; set; }
        
        [JsonProperty("lunchNotifMin")]
        public int LunchNotifMin { get; set; }
        
        [JsonProperty("isLunchNotifOn")]
        public bool IsLunchNotifOn { get; set; }
        
        [JsonProperty("progressBarVal")]
        public int ProgressBarVal { get; set; }
        
        /// <summary>
        /// The object-typed properties from here through UnAvailWfEmail take any JSON shape, as
        /// ZapDate does. Serializing a List that was read earlier writes back whatever token was
        /// stored.
        /// </summary>
        [JsonProperty("lunchNotifMessage")]
        public object LunchNotifMessage { get; set; }
        
        [JsonProperty("inWfEmail")]
        public object InWfEmail { get; set; }
        
        [JsonProperty("outWfEmail")]
        public object OutWfEmail { get; set; }
        
        [JsonProperty("workFlowId")]
        public object WorkFlowId { get; set; }
        
        [JsonProperty("workFlowProcessId")]
        public object WorkFlowProcessId { get; set; }
        
        [JsonProperty("unAvailWfEmail")]
        public object UnAvailWfEmail {get; set;}
        
        /// <summary>
        /// A nested JSON object becomes a TreeDto. If the key is missing or null, this property
        /// stays null, so callers must check it before reading its members.
        /// </summary>
        [JsonProperty("tree")]
        public TreeDto Tree { get; set; }
        
        /// <summary>
        /// Nullable, so a JSON null or an absent key gives null rather than 0. Callers can
        /// therefore tell "not supplied" apart from an actual id of 0, which a plain int would
        /// merge.
        /// </summary>
        [JsonProperty("linkFinListId")]
        public int? LinkFinListId { get; set; }
        
        /// <summary>
        /// A nullable bool has three states: true, false, and null when the key is missing or null.
        /// A caller that treats null as false must do so explicitly, for example with
        /// GetValueOrDefault().
        /// </summary>
        [JsonProperty("isAutoReAssign")]
        public bool? IsAutoReAssign { get; set; }
        
    }

    /// <summary>
    /// Holds one person's record together with the LocationId and ListId keys it arrived with. The
    /// class does not check those keys against any List instance; any such matching happens in the
    /// code that uses these objects.
    /// </summary>
    public class Reps { 
        
        [JsonProperty("locationId")]
        public int LocationId { get; set; }

        [JsonProperty("listId")]
        public int ListId { get; set; }

        [JsonProperty("personId")]
        public int PersonId { get; set; }

        [JsonProperty("repName")]
        public string RepName { get; set; }

        [JsonProperty("avatarIndex")]
        public int AvatarIndex{ get; set; }

        /// <summary>
        /// A nested JSON object becomes a UserDetail. It stays null when the payload omits it, so
        /// callers must check it before reading it.
        /// </summary>
        [JsonProperty("userCard")]
        public UserDetail UserCard { get; set; }

        [JsonProperty("roleId")]
        public int RoleId { get; set; }

        [JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("isManagerTurnOff")]
        public bool IsManagerTurnOff { get; set; }

        /// <summary>
        /// The initializer runs in the constructor, before Newtonsoft sets any values. If the
        /// payload has no teamColor key, the value stays "Orange". If the payload sends
        /// "teamColor": null, Newtonsoft's default null handling overwrites it with null, and
        /// "Blue" replaces it with "Blue".
        /// </summary>
        [JsonProperty("teamColor")]
        public string TeamColor { get; set; } = "Orange";
    }

    /// <summary>
    /// Holds a single id and name pair, not a collection. A JSON array of such pairs deserializes
    /// into an array or list of this type, and a missing name leaves Name null while Id falls back
    /// to 0.
    /// </summary>
    public class LocationList
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
