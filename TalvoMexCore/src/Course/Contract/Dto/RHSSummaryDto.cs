/*
 * An institution's RHS result: its grade and scores, the questions listed as serious problems, and
 * per-group score breakdowns.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class RHSSummaryDto
    {
        public string InstitutionName { get; set; }

        public RHSGrade Grade { get; set; }

        public List<QuestionDto> SeriousProblems { get; set; }

        public RHSScoreDto RHSScores { get; set; }

        public List<QuestionGroupDto> ScoreGroups { get; set; }
    }
}
