/*
 * Holds a flat set of values read from or written to JSON. Each JsonProperty attribute binds a
 * property to a camelCase key, so renaming a C# property leaves the JSON contract unchanged, while
 * editing an attribute string changes the key clients must send.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace lordanex.Models
{
    public class AddRepDto
    {
        /// <summary>
        /// With default Newtonsoft.Json settings, an absent int key leaves the value at 0 and an
        /// absent string key leaves it null, instead of failing.
        /// </summary>
        [JsonProperty("locationId")]
        public int LocationId { get; set; }

        [JsonProperty("timeOffset")]
        public int TimeOffset { get; set; }

        [JsonProperty("listRepCount")]
        public int ListRepCount { get; set; }

        [JsonProperty("prMin")]
        public int PrMin { get; set; }

        [JsonProperty("prSec")]
        public int PrSec { get; set; }

        [JsonProperty("upListRepCount")]
        public int UpListRepCount { get; set; }

        [JsonProperty("addedBy")]
        public string AddedBy { get; set; }

        [JsonProperty("clearOffsite")]
        public bool ClearOffsite { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        [JsonProperty("isJumpList")]
        public bool IsJumpList { get; set; }

        [JsonProperty("isLeapFrogPresent")]
        public bool IsLeapFrogPresent { get; set; }

        [JsonProperty("isGuestWaitQueue")]
        public bool IsGuestWaitQueue { get; set; }

        /// <summary>
        /// Lat and Lon are float, so only about seven significant digits survive; 123.456789 may
        /// come back as 123.45679.
        /// </summary>
        [JsonProperty("lat")]
        public float Lat { get; set; }

        [JsonProperty("lon")]
        public float Lon { get; set; }

        /// <summary>
        /// The key is lowercase "ipv4" while the property is IPV4; matching goes through the
        /// attribute.
        /// </summary>
        [JsonProperty("ipv4")]
        public string IPV4 { get; set; }

        [JsonProperty("ipv6")]
        public string IPV6 { get; set; }
    }
}
