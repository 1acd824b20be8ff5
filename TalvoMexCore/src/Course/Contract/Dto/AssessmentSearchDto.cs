/*
 * Bundles the criteria for an assessment lookup: an optional assessment id or entry, plus user,
 * tenant, language and page.
 */
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class AssessmentSearchDto
    {
        public int? AssessmentId { get; set; }

        public AssessmentCompleteDto Assessment { get; set; }

        public int UserId { get; set; }

        public int TenantId { get; set; }

        public int LanguageId { get; set; }

        public int PageId { get; set; }
    }
}
