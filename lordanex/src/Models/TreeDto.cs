/*
 * Defines payloads for SMS tokens, sources, support mail, the camelCase option tree, unattended
 * guests, user info and wait-list rows. Most are plain property bags. Only WaitListDto computes
 * text: DisplayMessage uses App.GetServerTime, and DetailComment uses
 * Helpers.DataHelper.CleanLength, each time their getters run. Nothing is cached, so
 * DisplayMessage can change between reads as the server time advances.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace lordanex.Models
{
    public class SmsDto
    {
        /// <summary>
        /// The attributes give the lowercase-first keys mobileNumber and token in JSON.
        /// </summary>
        [JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
    }

    public class SourceDto
    {
        public int SourceId { get; set; }
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }

    public class SupportMailDto
    {
        public string Subject { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Mirrors DataTreeDto's fields under camelCase names, with the same option element types.
    /// </summary>
    public class TreeDto
    {
        [JsonProperty("listId")]
        public int ListId { get; set; }
        [JsonProperty("graceDisplayName")]
        public string GraceDisplayName { get; set; }
        [JsonProperty("conversionDisplayName")]
        public string ConversionDisplayName { get; set; }
        [JsonProperty("isGraceBottom")]
        public bool IsGraceBottom { get; set; }
        /// <summary>
        /// Declared as IList rather than List as in DataTreeDto; Newtonsoft fills such properties
        /// with a List&lt;T&gt; when deserializing.
        /// </summary>
        [JsonProperty("removeOptions")]
        public IList<RemoveOptionsDto> RemoveOptions { get; set; }
        [JsonProperty("returnOptions")]
        public IList<ReturnOptionsDto> ReturnOptions { get; set; }
        [JsonProperty("dynQuestions")]
        public IList<Models.DynQuestDto> DynQuestions { get; set; }
    }

    /// <summary>
    /// Holds guest name and comment fields with the updater and location; no field is required or
    /// checked here.
    /// </summary>
    public class UnAttendedGuestDto
    {
        public int UserId { get; set; }
        public string GuestFirstName { get; set; }
        public string GuestLastName { get; set; }
        public string GuestComment { get; set; }
        public string FriendlyName { get; set; }
        public string MobileNumber { get; set; }
        public int LocationId { get; set; }
        public int UpdatedById { get; set; }
        public string UpdatedBy { get; set; }
        public int TimeOffset { get; set; }
    }

    public class UserStatusType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class UserInfoHeaderDto
    {
        public string FriendlyName { get; set; }
        public string Initials { get; set; }
        public string AvatarUrl { get; set; }
        /// <summary>
        /// IsAvatar is a string, not a bool, so callers compare text rather than test a flag.
        /// </summary>
        public string IsAvatar {  get; set; }
    }

    public class UserInfoStatusDto
    {
        public string UserStatusTypeName { get; set; }
        public List<UserStatusType> UserStatusTypes { get; set; }
    }

    public class UserInfoBodyDto 
    {
        public int PersonId { get; set; }
        public string FriendlyName { get; set; }
        public string Initials { get; set; }
        public int AvatarIndex { get; set; }
        public string IsAvatar { get; set; }
        public string AvatarUrl { get; set; }
        /// <summary>
        /// Holds a DateTime and a separate preformatted string; nothing here keeps the two in step.
        /// </summary>
        public System.DateTime StatusdateLocal { get; set; }
        public string StatusDateTimeLocalStr { get; set; }
        public string UserStatusTypesName { get; set; }
    }

    public class WaitListDto
    {
        /// <summary>
        /// Each new row starts with the hex color #f0f0f0 until a caller replaces it.
        /// </summary>
        public Xamarin.Forms.Color RowColor { get; set; } = Xamarin.Forms.Color.FromHex("#f0f0f0");
        public int? FromListHistoryId { get; set; }
        /// <summary>
        /// Only the Local timestamps are read by DisplayMessage; TimeInWaiterList and TimeAssigned
        /// are only carried.
        /// </summary>
        public System.DateTime? TimeInWaiterListLocal { get; set; }
        public System.DateTime? TimeInWaiterList { get; set; }
        public string FromPersonFriendlyName { get; set; }
        public int? FromPersonId { get; set; }
        public string GuestFirstName { get; set; }
        public string GuestLastName { get; set; }
        public string GuestComment { get; set; }
        public System.DateTime? TimeAssignedLocal { get; set; }
        public System.DateTime? TimeAssigned { get; set; }
        public int? ToPersonId { get; set; }
        public string ToPersonFriendlyName { get; set; }
        public bool IsWaiting { get; set; }
        /// <summary>
        /// returns timelapsed + long pName
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                // Starts at a zero span, so a row with no TimeInWaiterListLocal reports 0 minutes.
                var waitTime = new System.TimeSpan();
                if (TimeInWaiterListLocal.HasValue)
                    waitTime = App.GetServerTime() - TimeInWaiterListLocal.Value;

                // With ToPersonId set, the result joins both names, such as "Ann/Bob"; otherwise
                // it is the sender's name alone. A null name is concatenated as empty.
                var pNames = ToPersonId.HasValue ?
                    FromPersonFriendlyName + "/" + ToPersonFriendlyName : FromPersonFriendlyName;

                // Truncate drops the fraction, so 12.9 minutes with names Ann and Bob gives "12
                // min Ann/Bob".
                return System.Math.Truncate(waitTime.TotalMinutes).ToString() + " min" + " " + pNames;
            }
        }
        public string DetailComment
        {
            get
            {
                // Missing names become empty strings joined by one space, so first "Ann" with no
                // last name yields "Ann ", and no last "Lee" with no first yields " Lee".
                var fConcat = (!string.IsNullOrEmpty(GuestFirstName) ?
                    GuestFirstName : string.Empty) + " " +
                    (!string.IsNullOrEmpty(GuestLastName) ?
                    GuestLastName : string.Empty);
                // Trimming removes the joining space, so when both names are missing fConcat ends
                // up empty.
                fConcat = !string.IsNullOrEmpty(fConcat) ?
                    fConcat.Trim() : string.Empty;

                var comment = string.Empty;

                // Both name and comment present: the name goes through CleanLength with 20 and is
                // joined to the comment by ", ", giving "Ann Lee, wants a test".
                if (!string.IsNullOrEmpty(GuestComment) && !string.IsNullOrEmpty(fConcat))
                {
                    comment = Helpers.DataHelper.CleanLength(fConcat, 20);
                    comment += ", " + GuestComment;
                }
                else if (!string.IsNullOrEmpty(GuestComment) && string.IsNullOrEmpty(fConcat))
                {
                    comment = GuestComment;
                }
                else if (string.IsNullOrEmpty(GuestComment) && !string.IsNullOrEmpty(fConcat))
                {
                    // With a name and no comment, the name alone is passed to CleanLength with the
                    // larger limit of 50.
                    comment = Helpers.DataHelper.CleanLength(fConcat, 50);
                }

                // Returns an empty string when both the name and the comment are missing.
                return comment;
            }
        }
    }
}
