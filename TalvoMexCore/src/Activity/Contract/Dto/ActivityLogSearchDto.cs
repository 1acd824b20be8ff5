/*
 * Carries a tenant filter and paging for an activity log search, defaulting to the first page of
 * ten entries.
 */
namespace TalvoMex.Core.Activity.Contract.Dto
{
    public class ActivityLogSearchDto : Calnetro.Core.Core.Dto.ActionResultDto
    {
        public int TenantId { get; set; }

        public int PageSize { get; set; }

        public int PageNumber { get; set; }

        public ActivityLogSearchDto()
        {
            PageSize = 10;
            PageNumber = 1;
        }
    }
}
