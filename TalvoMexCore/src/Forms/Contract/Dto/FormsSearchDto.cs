/*
 * Describes a forms query by tenant, language, category and user, optionally restricted to
 * submitted forms, and carries a list of offline forms.
 */
using System;
using System.Collections.Generic;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Forms.Contract.Dto
{
    public class FormsSearchDto
    {
        public int TenantId { get; set; }
        public int LanguageId { get; set; }
        public int CategoryId { get; set; }
        public int UserId { get; set; }
        public bool GetOnlySubmittedForms { get; set; }
        public List<OfflineFormDto> OfflineForms { get; set; }
    }

    /// <summary>
    /// Identifies one offline form by its assessment and language, together with the modified date
    /// it holds.
    /// </summary>
    public class OfflineFormDto
    {
        public int AssessmentId { get; set; }
        public int LanguageId { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
