/*
 * Carries one form category with its assessment forms, its ordering and status, and counts of how
 * many of those forms are incomplete or not yet synced.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class CategoryDto
    {
        public int Id { get; set; }

        public int TenantId { get; set; }

        public string Name { get; set; }

        public int Sorder { get; set; }

        public string ImageUrl { get; set; }

        public CategoryStatus Status { get; set; }

        public List<AssessmentDto> Forms { get; set; }

        public int IncompleteFormsCount { get; set; }

        public int NonSyncedFormsCount { get; set; }
    }
}
