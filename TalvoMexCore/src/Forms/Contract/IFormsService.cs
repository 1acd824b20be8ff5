/*
 * Declares the device-side forms store, where categories, assessments, answers and language texts
 * are saved and read synchronously; only SubmitAssessment is awaited. Its collaborators
 * (FormsDelegate, KeyDataService, Messenger, Timer) are settable properties. IsSyncing and
 * IsTimerStopped expose sync and timer state to callers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calnetro.Core.Core.Dto;
using Calnetro.Core.CommonBusiness;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract.Dto;

namespace TalvoMex.Core.Forms.Contract
{
    /// <summary>
    /// Forms, answers and language texts kept on the device, and their upload; implemented by
    /// FormsService.
    /// </summary>
    public interface IFormsService
    {
        AlneliaTimer Timer { get; set; }
        IFormsDelegate FormsDelegate { get; set; }
        IKeyDataService KeyDataService { get; set; }
        IMvxMessenger Messenger { get; set; }
        bool IsSyncing { get; set; }
        bool IsTimerStopped { get; set; }

        ActionResultDto SaveCategories(List<CategoryDto> categories);

        ActionResultDto SaveAssessments(List<AssessmentDto> assessments, int languageId);

        ActionResultDto SaveSingleAssessment(AssessmentDto assessment, int languageId);

        ActionResultDto UpdateLanguageTexts(List<LanguageTextDto> texts);

        ActionResultDto<List<CategoryDto>> GetCategories(FormsCategorySearchDto search);

        FormsActionResultDto GetAllForms(FormsSearchDto search);

        AssessmentCompleteDto GetAssessment(AssessmentSearchDto search);

        ActionResultDto DeleteAssessment(AssessmentSearchDto search);

        /// <summary>
        /// All three flags are optional and default to false, so a plain call passes none of them
        /// set.
        /// </summary>
        AssessmentActionResultDto UpdateAssessment(AssessmentCompleteDto assessmentComplete, bool isSynced = false, bool fromSync = false, bool isIncomplete = false);

        int GetSyncLeftCount();

        /// <summary>
        /// Returns void, so no outcome of the sync comes back to the caller from this call.
        /// </summary>
        void SyncAssessments();

        Task<bool> SubmitAssessment(int entryId);

        List<OfflineFormDto> GetOfflineForms();

        ActionResultDto SaveUserAssessment(UserAssessmentDto userAssessment);

        /// <summary>
        /// StopTimer and RestartTimer pair with the IsTimerStopped flag declared above.
        /// </summary>
        void StopTimer();

        void RestartTimer();

        RHSSummaryDto GetRHSSummary(int entryId);
    }
}
