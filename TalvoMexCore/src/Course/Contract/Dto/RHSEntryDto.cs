/*
 * Derives a letter grade for an RHS entry from its external total score.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class RHSEntryDto
    {
        public RHSScoreDto RHSScores { get; set; }

        public RHSGrade Grade
        {
            get
            {
                // Missing score data grades F.
                if (RHSScores == null)
                    return RHSGrade.F;
                else
                {
                    // Bands are 10 points wide on TotalExternalScore alone: below 40 is F, 40 up
                    // to 50 is D, 50 up to 60 is C, 60 up to 70 is B, and 70 or more is A.
                    // Example: 55.5 gives C and 70 gives A.
                    if (RHSScores.TotalExternalScore < 40)
                        return RHSGrade.F;
                    else if (RHSScores.TotalExternalScore >= 40 && RHSScores.TotalExternalScore < 50)
                        return RHSGrade.D;
                    else if (RHSScores.TotalExternalScore >= 50 && RHSScores.TotalExternalScore < 60)
                        return RHSGrade.C;
                    else if (RHSScores.TotalExternalScore >= 60 && RHSScores.TotalExternalScore < 70)
                        return RHSGrade.B;
                    else
                        return RHSGrade.A;
                }
            }
        }
    }
}
