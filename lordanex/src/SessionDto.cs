/*
 * Wraps one Session object under the JSON key "session" for Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace lordanex
{
    public class SessionDto
    {
        [JsonProperty("session")]
        public Session Session
        {
            get;
            set;
        }

        public SessionDto()
        {

        }
    }
}
