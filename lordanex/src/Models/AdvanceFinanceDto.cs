/*
 * Collects plain properties whose camelCase names serve as their serialized names. The one
 * exception is FromPersonFriendlyName, which is PascalCase, so clients must send that key in a
 * different casing.
 */
namespace lordanex.Models
{
	public class AdvanceFinanceDto
	{
        public int toListId { get; set; }
        public int locationId { get; set; }
        public int timeOffset { get; set; }
        public int fromListHistoryId { get; set; }
        public int currentUserId { get; set; }
        public string currentUserName { get; set; }
        public bool isFinanceAutoAssign { get; set; }
        public string ipAddress { get; set; }
        public int currentUserRoleId { get; set; }
        public int advFinTypeId { get; set; }
        public int assignTypeId { get; set; }
        public string FromPersonFriendlyName { get; set; }
    }
}
