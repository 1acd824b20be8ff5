/*
 * Declares the asynchronous calls to the remote forms service. Every method returns a Task that
 * the caller awaits. Most wrap their payload in ActionResultDto, while GetAssessment, GetAllForms,
 * UpdateAssessment and UpdateRHSForm return their own result types.
 */
using Calnetro.Core.Core.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Forms.Contract
{
    /// <summary>
    /// The remote "Forms.*" service, implemented by FormsDelegate.
    /// </summary>
    public interface IFormsDelegate
    {
        Task<ActionResultDto<List<CategoryDto>>> GetCategories(FormsCategorySearchDto search);

        Task<ActionResultDto<List<AssessmentDto>>> GetForms(FormsSearchDto search);

        Task<AssessmentCompleteDto> GetAssessment(AssessmentSearchDto entry);

        Task<FormsActionResultDto> GetAllForms(FormsSearchDto search);

        Task<AssessmentActionResultDto> UpdateAssessment(AssessmentCompleteDto entry);

        Task<ActionResultDto<List<LanguageTextDto>>> GetLanguageTexts(FormsSearchDto search);

        Task<ActionResultDto<SyncDataDto>> GetSyncData(FormsSearchDto search);

        /// <summary>
        /// Each report row comes back as a string-keyed dictionary of untyped values, so callers
        /// cast each value themselves.
        /// </summary>
        Task<ActionResultDto<List<Dictionary<string, object>>>> GetAssessmentReport(AssessmentSearchDto entry);

        Task<ActionResultDto<List<AssessmentDropdownDto>>> GetAssessmentList(AssessmentSearchDto entry);

        Task<AssessmentActionResultDto> UpdateRHSForm(AssessmentCompleteDto entry);
    }
}
