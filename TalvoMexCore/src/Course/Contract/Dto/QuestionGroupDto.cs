/*
 * Groups ordered questions under a name, status and type. It carries RHS score data plus internal
 * and external totals for the overall, bonus and flagged scores. TotalCount, BonusCount and
 * FlagCount are whole-number counts kept beside these double-valued scores.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class QuestionGroupDto
    {
        public int Id { get; set; }

        public int Sorder { get; set; }

        public string Name { get; set; }
        public List<QuestionDto> Questions { get; set; }
        public QuestionGroupStatus Status { get; set; }
        public QuestionGroupType Type { get; set; }

        public RHSScoreDto RHSScores { get; set; }

        public double InternalTotalScore { get; set; }
        public double InternalBonusScore { get; set; }
        public double InternalFlagScore { get; set; }

        public double ExternalTotalScore { get; set; }
        public double ExternalBonusScore { get; set; }
        public double ExternalFlagScore { get; set; }

        public int TotalCount { get; set; }
        public int BonusCount { get; set; }
        public int FlagCount { get; set; }
    }
}
