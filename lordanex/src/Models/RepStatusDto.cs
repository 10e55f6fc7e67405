/*
 * Defines the data shapes for a person's list status and for returning or removing them from a
 * list. RepStatusDto binds camelCase JSON keys to its properties through Newtonsoft attributes and
 * adds a user card set through BaseModel's SetProperty. ReturnModelDto wraps one status with a
 * flag. DataTreeDto lists the return, remove and question options, and ReturnRepDto gathers the
 * fields of one return action. None of these classes validate input or initialize collections, so
 * unset lists and arrays stay null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace lordanex.Models
{
    public class RepStatusDto : BaseModel
    {
        UserDetail _userCard;

        /// <summary>
        /// Only property routed through BaseModel's SetProperty, with the backing field passed by
        /// ref so the helper can assign it; every other property here is a plain auto-property. It
        /// has no JsonProperty attribute, so Newtonsoft uses the name UserCard as written.
        /// </summary>
        public UserDetail UserCard
        {
            get { return _userCard; }
            set { SetProperty(ref _userCard, value); }
        }

        /// <summary>
        /// Each JsonProperty attribute ties the property to a camelCase JSON key, so a property can
        /// be renamed freely, but changing the string breaks the mapping to the payload.
        /// </summary>
        [JsonProperty("personId")]
        public int PersonId { get; set; }
        [JsonProperty("listId")]
        public int ListId { get; set; }
        [JsonProperty("listIdJump")]
        public int ListIdJump { get; set; }
        [JsonProperty("statusId")]
        public int StatusId { get; set; }
        [JsonProperty("statusName")]
        public string StatusName { get; set; }
        [JsonProperty("isBookMark")]
        public bool IsBookMark { get; set; }
        /// <summary>
        /// If the key is absent the value stays default(DateTime), DateTime.MinValue, rather than
        /// null.
        /// </summary>
        [JsonProperty("statusDateLocal")]
        public DateTime StatusDateLocal { get; set; }
        [JsonProperty("listHistoryId")]
        public int ListHistoryId { get; set; }
        [JsonProperty("holdMessage")]
        public string HoldMessage { get; set; }
        [JsonProperty("isCrmLock")]
        public bool IsCrmLock { get; set; }
        [JsonProperty("callCount")]
        public int CallCount { get; set; }
        [JsonProperty("isFinanceLock")]
        public bool IsFinanceLock { get; set; }
        /// <summary>
        /// Nullable so a missing or null JSON value stays null, which is distinct from an explicit
        /// false; the same holds for the other nullable ints below.
        /// </summary>
        [JsonProperty("isRepOnList")]
        public bool? IsRepOnList { get; set; }
        [JsonProperty("leapFrogTypeId")]
        public int LeapFrogTypeId { get; set; }
        [JsonProperty("holdPosition")]
        public int HoldPosition { get; set; }
        [JsonProperty("lunchCount")]
        public int LunchCount { get; set; }
        [JsonProperty("opportunityTypeId")]
        public int? OpportunityTypeId { get; set; }
        [JsonProperty("turnToId")]
        public int TurnToId { get; set; }
        [JsonProperty("turnFromId")]
        public int TurnFromId { get; set; }
        [JsonProperty("turnToManagerId")]
        public int TurnToManagerId { get; set; }
        [JsonProperty("anotherRepId")]
        public int AnotherRepId { get; set; }
        [JsonProperty("isActive")]
        public bool IsActive { get; set; } 
        [JsonProperty("positionCount")]
        public int? PositionCount { get; set; }
        [JsonProperty("leapFrogCount")]
        public int? LeapFrogCount { get; set; }
        /// <summary>
        /// Newtonsoft reads and writes byte arrays as base64 strings; the bytes are only carried
        /// here and never inspected.
        /// </summary>
        [JsonProperty("rowVer")]
        public byte[] RowVer { get; set; }
        [JsonProperty("isAtLocation")]
        public bool IsAtLocation { get; set; }
        [JsonProperty("isJumping")]
        public bool IsJumping { get; set; }
        [JsonProperty("onListForceComplete")]
        public int OnListForceComplete { get; set; }
        [JsonProperty("listIdentity")]
        public int ListIdentity { get; set; }
        [JsonProperty("repIndex")]
        public int RepIndex { get; set; }
        [JsonProperty("isGeoFence")]
        public bool IsGeoFence { get; set; }
        [JsonProperty("financeTurnToId")]
        public int FinanceTurnToId { get; set; }
        [JsonProperty("positionJumpCount")]
        public int? PositionJumpCount { get; set; }
        [JsonProperty("leapFrogJumpCount")]
        public int LeapFrogJumpCount { get; set; }
        [JsonProperty("applePhone")]
        public int ApplePhone { get; set; }
        [JsonProperty("droidPhone")]
        public int DroidPhone { get; set; }
        [JsonProperty("guestFirstName")]
        public string GuestFirstName { get; set; }
        [JsonProperty("guestLastName")]
        public string GuestLastName { get; set; }
        [JsonProperty("guestComment")]
        public string GuestComment { get; set; }
        /// <summary>
        /// Lat and Lon are float, which holds about seven significant digits, so longer decimal
        /// coordinates are rounded on deserialization.
        /// </summary>
        [JsonProperty("lat")]
        public float Lat { get; set; }
        [JsonProperty("lon")]
        public float Lon { get; set; }
        [JsonProperty("ipV4")]
        public string IPV4 { get; set; }
        [JsonProperty("ipV6")]
        public string IPV6 { get; set; }
        /// <summary>
        /// Carried like RowVer, as a base64 string in JSON, and separate from it.
        /// </summary>
        [JsonProperty("listRowVer")]
        public byte[] ListRowVer { get; set; }

        /// <summary>
        /// Uses C# lifted comparison on the nullable id. Null != 0 is true, so a null id counts as
        /// with a customer. For example, 3 gives true, 0 gives false and null gives true. It has no
        /// setter, so Newtonsoft skips it when reading but writes it under the name IsWithCustomer.
        /// </summary>
        public bool IsWithCustomer => OpportunityTypeId != 0;
    }

    /// <summary>
    /// Pairs one status with a flag; CurrentRepStatusDto stays null unless assigned.
    /// </summary>
    public class ReturnModelDto
    {
        public RepStatusDto CurrentRepStatusDto { get; set; }
        public bool IsMultipleReturnAllowed { get; set; }
    }

    /// <summary>
    /// Contains the headers for Return and Remove actions.
    /// </summary> 
    public class DataTreeDto
    {
        /// <summary>
        /// Has no JsonProperty attributes, so the PascalCase names are used as the keys. The three
        /// lists have no initializer and are null when the payload omits them.
        /// </summary>
        public int ListId { get; set; }
        public string GraceDisplayName { get; set; }
        public string ConversionDisplayName { get; set; }
        public bool IsGraceBottom { get; set; }
        public List<Models.RemoveOptionsDto> RemoveOptions { get; set; }
        public List<Models.ReturnOptionsDto> ReturnOptions { get; set; }
        public List<Models.DynQuestDto> DynQuestions { get; set; }
    }

    public class ReturnOptionsDto
    {
        public int DataTreeId { get; set; }
        public int ServiceTypeId { get; set; }
        public string GraceDisplayName { get; set; }
        public string ConversionDisplayName { get; set; }
        public int StatusTypeId { get; set; }
        public int DataTreeReturnId { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        /// <summary>
        /// Despite their Array names, these three are single strings; nothing here splits or parses
        /// them.
        /// </summary>
        public string RemoveStatusIdArray { get; set; }
        public string DataTreeRemoveIdArray { get; set; }
        public string DataTreeOppStatsDispOrder { get; set; }
        public bool IsVisitType { get; set; }
        public int DataTreeQuestGroupId { get; set; }
        public bool IsMgrIntro { get; set; }
        public int SourceId { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsGraceBottom { get; set; }
        public bool IsSchedOppShown { get; set; }
        public int SchedOppConvId { get; set; }
        /// <summary>
        /// An int, unlike the bool Is flags around it, so any number sent is kept unchanged.
        /// </summary>
        public int IsAutoReturn { get; set; }
        public bool IsAdditionalQuestion1 { get; set; }
        public bool IsAdditionalQuestion2 { get; set; }
        public bool IsAdditionalQuestion3 { get; set; }
        public bool IsAdditionalQuestion4 { get; set; }
        public bool IsTrueOpportunity { get; set; }
        public int OpportunityTypeId { get; set; }
        /// <summary>
        /// Null when not supplied, since no empty list is created.
        /// </summary>
        public List<Models.DataTreeQuestGroupInQuestionDto> Questions { get; set; }
    }

    public class ReturnRepDto
    {
        public int LocationId { get; set; }
        public int UpListId { get; set; }
        public int UpListIdentity { get; set; }
        public int PersonId { get; set; }
        public int ServiceTypeCategoryId { get; set; }
        public string FriendlyName { get; set; }

        public int ConvertStatusId { get; set; }
        public string ConvertsName { get; set; }
        /// <summary>
        /// Every new instance starts with this status id and the name "On List" unless they are
        /// overwritten. The two defaults are set independently, so changing one does not update the
        /// other.
        /// </summary>
        public int ConvertToAnotherId { get; set; } = Defaults.Status.HB_OnOpportunity;
        public string ConvertToAnotherName { get; set; } = "On List";

        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public string Source { get; set; }
        public int SecurityId { get; set; } 

        public string CustomReturn { get; set; }
        /// <summary>
        /// Held as one string, not parsed into separate values here.
        /// </summary>
        public string YesNoArray { get; set; }      

        public bool IsOriginalPosition { get; set; }
        public bool IsBottomPosition { get; set; }
        public int TimeOffset { get; set; }

        public int TurnToId { get; set; }
        public string TurnToName { get; set; }
        public int TurnFromId { get; set; }
        public string TurnFromName { get; set; }
        public int TurnToManagerId { get; set; }
        public string TurnToManagerName { get; set; }
        public int AnotherRepId { get; set; }
        public string AnotherRepName { get; set; }
        public bool IsEarlyReturn { get; set; }
        public bool IsEveryUpAndUp { get; set; }
        public int SourceId { get; set; }
        /// <summary>
        /// PrMin and PrSec are separate ints with no range check here.
        /// </summary>
        public int PrMin { get; set; }
        public int PrSec { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerName { get; set; }
        public int UpListRepCount { get; set; }
        public int JumpFromListId { get; set; }
        public int UpListHistoryId { get; set; }
        public bool IsJumpList { get; set; }
        public int AdvFinTypeId { get; set; }
        public bool IsGuestWaitQueue { get; set; }

        public bool IsFinanceList { get; set; }
        public bool IsFinanceLink { get; set; }
        public bool IsRemoveOnPointPractice { get; set; }
        public int GraceMin { get; set; }
        public string ReturnStatusName { get; set; }
        public int CurrentUserId { get; set; }
        public DateTime StatusDateLocal { get; set; }
        public bool IsLeapFrogPresent { get; set; }

        public int LeapFrogTypeId { get; set; }
        public int HoldPosition { get; set; }
        public int ScheduledEventId { get; set; }
        /// <summary>
        /// Nullable so an unanswered slot (null) differs from an answer of 0.
        /// </summary>
        public int? DynQ1 { get; set; }
        public int? DynQ2 { get; set; }
        public int? DynQ3 { get; set; }
        public int? DynQ4 { get; set; }
        public bool IsTrueOpportunity { get; set; }
        public int OpportunityTypeId { get; set; }

        public int TestDriven { get; set; }
        public int Proposed { get; set; }
        public int Sold { get; set; }
        public string UpdatedBy { get; set; }

        /// <summary>
        /// Opaque bytes carried with the return; nothing here compares or changes them.
        /// </summary>
        public byte[] ListRowVer { get; set; }
    }

    /// <summary>
    /// Plain item, not derived from BaseModel, so setting IsSelected raises no change notification
    /// from this class.
    /// </summary>
    public class ShellModel
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string IconName { get; set; }
        public bool IsSelected { get; set; }
        public int GuidelineId { get; set; }
    }
}
