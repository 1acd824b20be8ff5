/*
 * Extends an assessment entry with its assessment definition, user, category, roles, groups,
 * emails, and sync and progress state. FormTitle derives a display title from the nested
 * Assessment.
 */
using TalvoMex.Core.Course.Contract.Dto;
using System.Collections.Generic;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;
using System.Linq;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class AssessmentCompleteDto : AssessmentEntryDto
    {
        public AssessmentDto Assessment { get; set; }
        public int UserId { get; set; }
        public int CategoryId { get; set; }
        public List<RoleDto> Roles { get; set; }
        public List<GroupDto> Groups { get; set; }
        public List<string> UserEmails { get; set; }

        public bool IsNewAssessment { get; set; }

        public bool IsSyncing { get; set; }

        public bool IsSynced { get; set; }
        public int CompletedPercentage { get; set; }

        public string FormTitle
        {
            get
            {
                // Returns an empty string rather than null when no assessment is attached, so
                // callers get a string in every case.
                if (this.Assessment == null)
                {
                    return "";
                }
                // Only assessment Id 2 gets a composed title. Every other Id, and Id 2 when the
                // lookup below finds nothing, falls back to Assessment.Name.
                if (this.Assessment.Id == 2)
                {
                    var group = this.Assessment.Groups?.FirstOrDefault();

                    if (group != null && group.Questions != null && group.Questions.Count > 0)
                    {
                        // Looks only in the first question group, for the question with Id 1. For
                        // example, a Value of X gives the title "RHS - X".
                        var institutionName = group.Questions.FirstOrDefault(x => x.Id == 1);
                        if (institutionName != null)
                        {
                            return "RHS - " + institutionName.Value ;
                        }
                    }
                }
                return this.Assessment.Name;
            }
        }
    }
}
