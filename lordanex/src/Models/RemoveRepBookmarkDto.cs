/*
 * Holds location, position, list counts, flags and UpdatedBy as plain settable properties. Unset
 * values read 0, false or null.
 */
namespace lordanex.Models
{
    public class RemoveRepBookmarkDto
    {
        public int LocationId { get; set; }
        public int TimeOffset { get; set; }
        public int Position { get; set; }
        public int ListRepCount { get; set; }
        public int TopRepId { get; set; }
        public bool IsJumpList { get; set; }
        public bool IsLeapFrogPresent { get; set; }
        public string UpdatedBy { get; set; }
    }
}
