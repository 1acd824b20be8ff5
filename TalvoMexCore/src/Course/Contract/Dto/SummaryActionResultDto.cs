/*
 * An ActionResultDto that also returns a list of AssessmentCompleteDto records.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class SummaryActionResultDto : ActionResultDto
    {
        public List<AssessmentCompleteDto> Assessments { get; set; }
    }
}
