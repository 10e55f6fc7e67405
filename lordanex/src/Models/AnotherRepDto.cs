/*
 * Adds no members; it exposes UserDetail's members under a separate type name.
 */
namespace lordanex.Models
{
    public class AnotherRepDto : UserDetail
    {
        public AnotherRepDto()
        {
        }
    }
}
