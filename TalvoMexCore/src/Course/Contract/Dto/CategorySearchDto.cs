/*
 * Filters a category query by an optional tenant and by whether inactive categories are included.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class CategorySearchDto
    {
        public int? TenantId { get; set; }

        public bool ShowInactive { get; set; }
    }
}
