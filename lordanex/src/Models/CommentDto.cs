/*
 * Holds a guest comment payload, each property bound to a camelCase JSON key through
 * Newtonsoft.Json attributes. With default settings, an absent key leaves an id at 0 and a string
 * at null.
 */
using Newtonsoft.Json;
namespace lordanex.Models
{
	public class CommentDto
	{
        [JsonProperty("userId")]
        public int UserId { get; set; }

        [JsonProperty("listHistoryId")]
        public int ListHistoryId { get; set; }

        [JsonProperty("guestFirstName")]
        public string GuestFirstName { get; set; }

        [JsonProperty("guestLastName")]
        public string GuestLastName { get; set; }

        [JsonProperty("guestComment")]
        public string GuestComment { get; set; }

        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }

        /// <summary>
        /// MobileNumber is a string, so a leading zero or plus sign survives where an integer type
        /// would drop it.
        /// </summary>
        [JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; }

        [JsonProperty("locationId")]
        public int LocationId { get; set; }

        /// <summary>
        /// UpdatedById and UpdatedBy are set independently; nothing here keeps the id and the name
        /// consistent.
        /// </summary>
        [JsonProperty("updatedById")]
        public int UpdatedById { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        [JsonProperty("statusId")]
        public int StatusId { get; set; }

        [JsonProperty("timeOffset")]
        public int TimeOffset { get; set; }
    }
}
