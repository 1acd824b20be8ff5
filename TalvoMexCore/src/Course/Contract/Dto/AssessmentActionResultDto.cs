/*
 * Carries an action result extended with one assessment, an assessment list, and an invalid-user
 * flag.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class AssessmentActionResultDto : ActionResultDto
    {
        public AssessmentCompleteDto Assessment { get; set; }

        public List<AssessmentDto> Assessments { get; set; }

        public bool IsInvalidUser { get; set; }
    }
}
