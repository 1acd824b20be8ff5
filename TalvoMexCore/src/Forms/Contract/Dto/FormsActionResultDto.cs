/*
 * Action result for forms, returning assessment definitions alongside submitted entries and
 * incomplete entries as separate lists.
 */
using System.Collections.Generic;
using TalvoMex.Core.Course.Contract.Dto;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Forms.Contract.Dto
{
    public class FormsActionResultDto : ActionResultDto
    {
        public List<AssessmentDto> Assessments { get; set; }
        public List<AssessmentCompleteDto> SubmittedAssessments { get; set; }
        public List<AssessmentCompleteDto> IncompleteForms { get; set; }

    }
}
