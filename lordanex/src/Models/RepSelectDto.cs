/*
 * Carries a person's id, display name, finance list id and avatar index for choosing one person.
 */
namespace lordanex.Models
{
    public class RepSelectDto
    {
        public int PersonId { get; set; }
        public string FriendlyName { get; set; }
        public int FinanceListId { get; set; }
        public int AvatarIndex { get; set; }
    }
}
