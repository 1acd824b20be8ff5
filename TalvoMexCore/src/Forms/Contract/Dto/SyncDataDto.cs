/*
 * Groups the data exchanged in a sync: categories, language texts, submitted assessments, one
 * user's assessment ids, and assessments per language.
 */
using System;
using System.Collections.Generic;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Forms.Contract.Dto
{
    public class SyncDataDto
    {

        public List<CategoryDto> Categories { get; set; }
        public List<LanguageTextDto> LanguageTexts { get; set; }
        public List<AssessmentCompleteDto> SubmittedAssessments { get; set; }
        public UserAssessmentDto UserAssessment { get; set; }
        public List<AssessmentLanguageDto> Assessments { get; set; }
    }

    /// <summary>
    /// Maps one user id to a list of assessment ids.
    /// </summary>
    public class UserAssessmentDto
    {
        public int UserId { get; set; }
        public List<int> AssessmentIds { get; set; }
    }

    /// <summary>
    /// Pairs an assessment with a language id, so the same assessment can appear once per language.
    /// </summary>
    public class AssessmentLanguageDto
    {
        public int LanguageId { get; set; }
        public AssessmentDto Assessment { get; set; }
        public Guid Test { get; set; }

    }
}
