/*
 * RHS score totals, each with its maximum and flagged subtotal, kept separately for internal and
 * external scoring. RHSEntryDto grades from TotalExternalScore alone.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class RHSScoreDto
    {
        public double TotalExternalScore { get; set; }

        public double MaxExternalScore { get; set; }

        public double FlaggedExternalScore { get; set; }

        public double MaxFlaggedExternalScore { get; set; }

        public double TotalInternalScore { get; set; }

        public double MaxInternalScore { get; set; }

        public double FlaggedInternalScore { get; set; }

        public double MaxFlaggedInternalScore { get; set; }
    }
}
