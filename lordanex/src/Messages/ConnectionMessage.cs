/*
 * Defines two plain message payloads: one carrying network-access and connection-profile text, one
 * flagging whether a push registration is the first.
 */
namespace lordanex.Messages
{
    public class ConnectionMessage
    {
        public string NetworkAccess { get; set; }
        public string ConnectionProfile { get; set; }
    }

    public class RegisterPushMessage
    {
        public bool IsFirstRegistration { get; set; }
    }
}
