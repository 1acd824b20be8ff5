/*
 * Holds one recorded assessment's score, status, timing, location and RHS entry, and formats the
 * score as a percentage.
 */
using System;
using Newtonsoft.Json;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class AssessmentEntryDto
    {
        public int Id { get; set; }
        public double Score { get; set; }

        public double MaxScore { get; set; }

        public AssessmentStatus Status { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime SyncDate { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public System.DateTime? StartTime { get; set; }

        public System.DateTime? EndTime { get; set; }

        public RHSEntryDto RHSEntry { get; set; }

        /// <summary>
        /// Skipped by Newtonsoft serialization. The value is Score/MaxScore*100: 7 of 8 gives
        /// "87.50 %", and a MaxScore of 0 gives a double Infinity or NaN instead of an exception.
        /// </summary>
        [JsonIgnore]
        public String PercentText { get {
                return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:####.00} %", (Score/MaxScore)*100);
            }}
    }
}
