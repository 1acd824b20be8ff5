/*
 * Defines the assessment shape used by course and forms results, plus a minimal id-and-name pair
 * for dropdowns.
 */
using System;
using System.Collections.Generic;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class AssessmentDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<QuestionGroupDto> Groups { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// UserId and TenantId are nullable, so an assessment may carry no user or tenant id at
        /// all.
        /// </summary>
        public int? UserId { get; set; }

        public int? TenantId { get; set; }

        public UserDto User { get; set; }

        public int UserAssessmentId { get; set; }

        public AssessmentStatus Status { get; set; }

        public AssessmentType Type { get; set; }

        /// <summary>
        /// TotalScore and NoOfQuestions are nullable and may be absent, whereas non-nullable fields
        /// such as Sorder default to 0.
        /// </summary>
        public double? TotalScore { get; set; }
        public int? NoOfQuestions { get; set; }

        public int Sorder { get; set; }

        public bool IsSelectAll { get; set; }

        public bool AllowReviewAnswers { get; set; }

        public bool IsViewed { get; set; }

        public int SerialNo { get; set; }

        public int CategoryId { get; set; }
    }

    /// <summary>
    /// Holds only Id and Name, for lists that need no question groups or status.
    /// </summary>
    public class AssessmentDropdownDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
