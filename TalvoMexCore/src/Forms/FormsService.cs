/*
 * Keeps forms data in a local Realm database and uploads finished form entries to the server.
 * Categories, assessments, language texts and per-user assessment lists are stored as Realm
 * objects keyed by string ids, mostly with the whole DTO serialized to JSON in a Value field.
 * Reads filter those objects by tenant, user, category and language and rebuild DTOs by
 * deserializing the JSON, then overlay language-specific labels. Saved entries carry IsSynced and
 * IsIncomplete flags. A 30-second timer runs SyncAssessments on the main thread, which uploads the
 * current user's finished, unsynced entries through FormsDelegate and stores the server's copy in
 * place of each one. Most public methods catch every exception and report failure through IsValid,
 * a null result or zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calnetro.Core.Core.Dto;
using TalvoMex.Core.Forms.Contract;
using Calnetro.Core.Core.Resolver;
using TalvoMex.Core.CommonBusiness;
using Newtonsoft.Json;
using TalvoMex.Core.Course.Contract.Dto;
using Realms;
using TalvoMex.Core.Forms.RealmObjects;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Course.RealmObjects;
using TalvoMex.Core.Course.RealmObjects.Contract;
using MvvmCross.Platform.Core;

using TalvoMex.Core.Messages;
using Calnetro.Core.Messages;
using TalvoMex.Core.Forms.Contract.Dto;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;
using MvvmCross.Plugins.Messenger;

namespace TalvoMex.Core.Forms
{
    public class FormsService : IFormsService
    {
        /// <summary>
        /// Shared by every Realm.GetInstance call in this class, so all reads and writes open the
        /// database with the schema version held in BaseViewModel.RealmSchemaVersion.
        /// </summary>
        private RealmConfiguration _realmConfiguration = new RealmConfiguration()
        {
            SchemaVersion = BaseViewModel.RealmSchemaVersion
        };

        /// <summary>
        /// Static, so the count is shared by all instances and survives from one sync pass to the
        /// next. SyncAssessments raises it only when the first entry of a pass throws, and at 3 it
        /// turns auto-sync off.
        /// </summary>
        public static int SyncRetryCount = 0;

        #region Constructor

        public AlneliaTimer Timer { get; set; }

        public FormsService()
        {
            // Dependencies come from the service locator at construction, so these interfaces must
            // already be registered when a FormsService is created.
            FormsDelegate = CurrentResolver.Resolve<IFormsDelegate>();
            KeyDataService = CurrentResolver.Resolve<IKeyDataService>();
            Messenger = CurrentResolver.Resolve<IMvxMessenger>();

            // Each tick hands SyncAssessments to the main-thread dispatcher rather than calling it
            // from the timer's own callback. StopTimer and RestartTimer switch the timer off and
            // on.
            Timer = new AlneliaTimer(TimeSpan.FromSeconds(30), () =>
            {
                CurrentResolver.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                {
                    SyncAssessments();
                }, true);
            }, false);
        }
        #endregion
        public IFormsDelegate FormsDelegate { get; set; }
        public IKeyDataService KeyDataService { get; set; }
        public IMvxMessenger Messenger { get; set; }
        /// <summary>
        /// Guards against overlapping passes: SyncAssessments is async void and awaits network
        /// calls, so a later timer tick can arrive while a pass is still running.
        /// </summary>
        public bool IsSyncing { get; set; }
        /// <summary>
        /// When set, SyncAssessments still uploads and stores entries but does not publish
        /// FormSyncedMessage; SubmitAssessment ignores this flag.
        /// </summary>
        public bool IsTimerStopped { get; set; }

        #region Category

        /// <summary>
        /// Upserts each category under its Id string, storing TenantId for filtering and the whole
        /// DTO as JSON. Each category gets its own write transaction, so a failure partway through
        /// keeps the earlier ones and returns IsValid false.
        /// </summary>
        public ActionResultDto SaveCategories(List<CategoryDto> categories)
        {
            ActionResultDto dto = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);

                foreach (var category in categories)
                {
                    var realmCategory = realm.Find<CategoryRealm>(category.Id.ToString());
                    if (realmCategory == null)
                    {
                        // A new object is not yet managed by Realm; realm.Add below inserts it. A
                        // found one is already managed, so it can only be changed inside
                        // realm.Write.
                        realmCategory = new CategoryRealm() { Id = category.Id.ToString() };
                    }

                    realm.Write(() =>
                    {
                        realmCategory.Id = category.Id.ToString();
                        realmCategory.TenantId = category.TenantId.ToString();
                        realmCategory.Value = JsonConvert.SerializeObject(category);
                        // With update set to true, Add replaces any stored object with the same
                        // primary key, so new and existing categories share this path.
                        realm.Add(realmCategory, true);
                    });
                }

                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;
        }

        #endregion

        #region Assessment

        /// <summary>
        /// Upserts downloaded assessments for one language, storing CategoryId and LanguageId for
        /// querying and the full DTO as JSON.
        /// </summary>
        public ActionResultDto SaveAssessments(List<AssessmentDto> assessments, int languageId)
        {
            ActionResultDto dto = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);

                foreach (var assessmentDto in assessments)
                {
                    // Assessment 12 in language 2 becomes "12||2", giving one row per assessment
                    // per language. GetAssessment, GetAllForms and GetCategories build the same
                    // key or filter on the stored LanguageId.
                    var id = assessmentDto.Id.ToString() + "||" + languageId.ToString();
                    var realmAssessment = realm.Find<AssessmentRealm>(id);
                    if (realmAssessment == null)
                    {
                        realmAssessment = new AssessmentRealm() { Id = id };
                    }

                    realm.Write(() =>
                    {
                        realmAssessment.AssessmentId = assessmentDto.Id.ToString();
                        realmAssessment.CategoryId = assessmentDto.CategoryId.ToString();
                        realmAssessment.LanguageId = languageId.ToString();
                        realmAssessment.Value = JsonConvert.SerializeObject(assessmentDto);
                        realm.Add(realmAssessment, true);
                    });
                }

                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;
        }

        /// <summary>
        /// Single-assessment form of SaveAssessments, with the same "id||languageId" key and the
        /// same upsert.
        /// </summary>
        public ActionResultDto SaveSingleAssessment(AssessmentDto assessment, int languageId)
        {
            ActionResultDto dto = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                
                var id = assessment.Id.ToString() + "||" + languageId.ToString();
                var realmAssessment = realm.Find<AssessmentRealm>(id);
                if (realmAssessment == null)
                {
                    realmAssessment = new AssessmentRealm() { Id = id };
                }

                realm.Write(() =>
                {
                    realmAssessment.AssessmentId = assessment.Id.ToString();
                    realmAssessment.CategoryId = assessment.CategoryId.ToString();
                    realmAssessment.LanguageId = languageId.ToString();
                    realmAssessment.Value = JsonConvert.SerializeObject(assessment);
                    realm.Add(realmAssessment, true);
                });

                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;
        }

        #endregion

        #region Language Text

        /// <summary>
        /// Upserts translated texts keyed by the text's Id. GetCategories matches them to objects
        /// through ObjectId, ObjectType and LanguageId.
        /// </summary>
        public ActionResultDto UpdateLanguageTexts(List<LanguageTextDto> texts)
        {
            ActionResultDto dto = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);

                foreach (var text in texts)
                {
                    var realmLangText = realm.Find<LanguageText>(text.Id.ToString());
                    if (realmLangText == null)
                    {
                        realmLangText = new LanguageText() { Id = text.Id.ToString() };
                    }

                    realm.Write(() =>
                    {
                        realmLangText.LanguageId = text.LanguageId.ToString();
                        realmLangText.ObjectId = text.ObjectId.ToString();
                        // Stored as an int so queries can compare it with a cast
                        // LanguageObjectType value, as GetCategories does with Category.
                        realmLangText.ObjectType = (int)text.ObjectType;
                        realmLangText.Text = text.Text;
                        realm.Add(realmLangText, true);
                    });
                }

                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;
        }

        #endregion

        #region Get Forms

        /// <summary>
        /// Builds the category list for one tenant, user and language. It lists only categories
        /// that have at least one downloaded assessment visible to the user, and adds a display
        /// name and counts of the user's pending entries. Realm is opened outside the try, so a
        /// failure there reaches the caller.
        /// </summary>
        public ActionResultDto<List<CategoryDto>> GetCategories(FormsCategorySearchDto search)
        {
            var realm = Realm.GetInstance(_realmConfiguration);

            ActionResultDto<List<CategoryDto>> dto = new ActionResultDto<List<CategoryDto>>();
            List<CategoryDto> result = new List<CategoryDto>();
            try
            {
                var tenantId = search.TenantId.ToString();
                var categoryRealm = realm.All<CategoryRealm>().Where(x => x.TenantId == tenantId).ToList();
                var languageObjectType = (int)LanguageObjectType.Category;
                var langId = search.LanguageId.ToString();
                // All category texts for the language are loaded once and matched to each category
                // by ObjectId below.
                var langTexts = realm.All<LanguageText>().Where(x => x.ObjectType == languageObjectType && x.LanguageId == langId).ToList();

                if (categoryRealm != null)
                {
                    foreach (var category in categoryRealm)
                    {
                        // A category with no assessment downloaded in the requested language is
                        // left out entirely.
                        var assessmentRealm = realm.All<AssessmentRealm>().Where(x => x.CategoryId == category.Id && x.LanguageId == langId).ToList();
                        if (assessmentRealm.Any())
                        {
                            var userId = search.UserId.ToString();
                            // Without a UserAssessmentRealm for the user, every downloaded
                            // assessment counts. With one, an empty list hides the category and
                            // otherwise at least one listed assessment must belong to it.
                            var userAssessment = realm.Find<UserAssessmentRealm>(search.UserId.ToString());
                            if (userAssessment != null)
                            {
                                var userAssessmentIds = userAssessment.AssessmentIds.ToList();
                                if (!userAssessmentIds.Any())
                                {
                                    continue;
                                }

                                assessmentRealm = assessmentRealm.Where(x => userAssessmentIds.Contains(x.AssessmentId)).ToList();
                                if (!assessmentRealm.Any())
                                {
                                    continue;
                                }
                            }
                            var langText = langTexts.FirstOrDefault(x => x.ObjectId == category.Id.ToString());
                            var categoryDto = JsonConvert.DeserializeObject<CategoryDto>(category.Value);
                            // The name comes only from the language text; with no text for this
                            // category and language, Name is null.
                            categoryDto.Name = langText?.Text;
                            var formEntries = realm.All<AssessmentEntryRealm>().Where(x => x.CategoryId == category.Id && x.UserId == userId).ToList();
                            // For entries (incomplete, unsynced), (finished, unsynced) and
                            // (finished, synced), IncompleteFormsCount is 1 and
                            // NonSyncedFormsCount is 1. Incomplete entries never count as awaiting
                            // upload.
                            categoryDto.IncompleteFormsCount = formEntries.Count(x => x.IsIncomplete && !x.IsSynced);
                            categoryDto.NonSyncedFormsCount = formEntries.Count(x => !x.IsSynced && !x.IsIncomplete);
                            result.Add(categoryDto);
                        }
                    }
                
                    // Output follows Sorder, not the stored order. On an exception, Data stays
                    // null and IsValid is false.
                    dto.Data = result.OrderBy(x => x.Sorder).ToList();
                    dto.IsValid = true;
                }
            }
            catch(Exception)
            {
                dto.IsValid = false;
            }

            
            return dto;
        }

        /// <summary>
        /// Fills three lists for one category, user and language: assessments the user may start,
        /// the user's finished entries and the user's incomplete entries. If an exception occurs,
        /// the lists may be partly filled while IsValid stays false.
        /// </summary>
        public FormsActionResultDto GetAllForms(FormsSearchDto search)
        {
            var realm = Realm.GetInstance(_realmConfiguration);

            FormsActionResultDto dto = new FormsActionResultDto();
            dto.Assessments = new List<AssessmentDto>();
            dto.SubmittedAssessments = new List<AssessmentCompleteDto>();
            dto.IncompleteForms = new List<AssessmentCompleteDto>();

            try
            {
                var categoryId = search.CategoryId.ToString();
                var langId = search.LanguageId.ToString();

                var userId = search.UserId.ToString();
                var userAssessment = realm.Find<UserAssessmentRealm>(userId);
                // Startable assessments are listed only when the user has a non-empty assignment
                // list and GetOnlySubmittedForms is false. Both entry lists below are filled in
                // either case.
                if (userAssessment != null && userAssessment.AssessmentIds.Count > 0)
                {
                    var assessmentRealm = realm.All<AssessmentRealm>().Where(x => x.CategoryId == categoryId && x.LanguageId == langId).ToList();

                    if (!search.GetOnlySubmittedForms)
                    {
                        foreach (var assessmentId in userAssessment.AssessmentIds)
                        {
                            // Assigned ids with no downloaded copy in this category and language
                            // are skipped.
                            var assessmentR = assessmentRealm.FirstOrDefault(x => x.AssessmentId == assessmentId);
                            if (assessmentR != null)
                            {
                                var assessment = JsonConvert.DeserializeObject<AssessmentDto>(assessmentR.Value);
                                dto.Assessments.Add(assessment);
                            }
                        }
                    }

                    if (dto.Assessments.Count > 0)
                    {
                        dto.Assessments = dto.Assessments.OrderBy(x => x.Sorder).ToList();
                    }
                }

                // Finished entries include both synced and unsynced ones; each DTO's IsSynced is
                // copied from the stored flag so callers can tell them apart.
                var submittedForms = realm.All<AssessmentEntryRealm>().Where(x => x.CategoryId == categoryId && x.UserId == userId && x.IsIncomplete == false).ToList();
                if (submittedForms.Any())
                {
                    foreach (var submittedForm in submittedForms)
                    {
                        var submittedAssessment = JsonConvert.DeserializeObject<AssessmentCompleteDto>(submittedForm.Value);
                        var id = 0;
                        // The entry's string Id is parsed into the DTO. A non-numeric Id leaves 0.
                        Int32.TryParse(submittedForm.Id, out id);
                        submittedAssessment.Id = id;
                        submittedAssessment.IsSynced = submittedForm.IsSynced;
                        var assessmentId = submittedAssessment.Assessment.Id.ToString() + "||" + search.LanguageId.ToString();
                        // An entry is shown only while its assessment is still downloaded in the
                        // search language. Others are left out of the list but stay in Realm.
                        var savedAssessment = realm.Find<AssessmentRealm>(assessmentId);
                        if (savedAssessment != null)
                        {
                            dto.SubmittedAssessments.Add(submittedAssessment);
                        }
                    }

                    // Newest first by CreatedDate; the incomplete list below uses the same order.
                    dto.SubmittedAssessments = dto.SubmittedAssessments.OrderByDescending(x => x.CreatedDate).ToList();
                }

                var incompleteFormsInRealm = realm.All<AssessmentEntryRealm>().Where(x => x.CategoryId == categoryId && x.UserId == userId && x.IsIncomplete).ToList();
                if (incompleteFormsInRealm.Any())
                {
                    foreach (var incompleteForm in incompleteFormsInRealm)
                    {
                        var incompleteAssessment = JsonConvert.DeserializeObject<AssessmentCompleteDto>(incompleteForm.Value);
                        incompleteAssessment.Id = VellavoHelper.GetId(incompleteForm.Id);
                        var assessmentId = incompleteAssessment.Assessment.Id.ToString() + "||" + search.LanguageId.ToString();
                        var savedAssessment = realm.Find<AssessmentRealm>(assessmentId);
                        if (savedAssessment != null)
                        {
                            // The percentage is computed from the stored answers each time the
                            // list is built.
                            SetCompletedPercentage(incompleteAssessment);
                            dto.IncompleteForms.Add(incompleteAssessment);
                        }
                    }

                    dto.IncompleteForms = dto.IncompleteForms.OrderByDescending(x => x.CreatedDate).ToList();
                }

                dto.IsValid = true;
            }
            catch (Exception)
            {

            }

            return dto;
        }

        #endregion

        #region Set completed percentage

        /// <summary>
        /// Sets the share of mandatory, answerable questions that are validated, as a whole
        /// percentage. Without groups or mandatory questions, the value is left unchanged.
        /// </summary>
        private void SetCompletedPercentage(AssessmentCompleteDto complete)
        {
            // Returns early on a missing assessment or an empty group list.
            var assessment = complete.Assessment;

            if (assessment == null || assessment.Groups == null || assessment.Groups.Count == 0)
            {
                return;
            }

            var mandatoryCount = 0;
            var validatedCount = 0;

            // Only each group's direct questions are collected; SubQuestions do not count toward
            // the percentage.
            var questions = new List<QuestionDto>();

            foreach (var group in assessment.Groups)
            {
                foreach (var question in group.Questions)
                {
                    questions.Add(question);
                }
            }

            foreach (var question in questions)
            {
                // Title and Subtitle questions are skipped even when marked mandatory, since
                // nothing can be answered for them.
                if (question.IsMandatory && question.Type != QuestionType.Title && question.Type != QuestionType.Subtitle)
                {
                    mandatoryCount++;

                    if (question.IsValidated)
                    {
                        validatedCount++;
                    }
                }
            }

            if (mandatoryCount == 0)
                return;

            // Integer division rounds down: 2 of 3 validated gives 200 / 3 = 66.
            complete.CompletedPercentage = ((validatedCount * 100) / mandatoryCount);
        }

        #endregion

        #region Assessment Complete

        /// <summary>
        /// Works in two modes. Without a saved entry it returns a blank form from a downloaded
        /// assessment. With an entry id it returns the saved entry, relabelled in the requested
        /// language. Any failure returns null.
        /// </summary>
        public AssessmentCompleteDto GetAssessment(AssessmentSearchDto search)
        {
            AssessmentCompleteDto response = new AssessmentCompleteDto();

            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                
                if (search.Assessment == null || search.Assessment.Id == 0)
                {
                    // Neither an entry id nor an AssessmentId gives an empty DTO with no
                    // Assessment, not null.
                    if (search.AssessmentId != null && search.AssessmentId != 0)
                    {
                        var assessmentId = search.AssessmentId.ToString() + "||" + search.LanguageId.ToString();
                        var assessment = realm.Find<AssessmentRealm>(assessmentId);
                        if (assessment == null)
                        {
                            // Null means the assessment is not downloaded in that language.
                            return null;
                        }

                        // Id 0 marks a form that has not been saved as an entry yet.
                        response.Id = 0;
                        response.Assessment = JsonConvert.DeserializeObject<AssessmentDto>(assessment.Value);
                    }

                    return response;
                }

                // Get saved assessment entry
                var assessmentRealm = realm.Find<AssessmentEntryRealm>(search.Assessment.Id.ToString());
                // Null means no saved entry has that id.
                if (assessmentRealm == null)
                {
                    return null;
                }

                response = JsonConvert.DeserializeObject<AssessmentCompleteDto>(assessmentRealm.Value);
                // An entry saved in one language is shown with the labels of the requested one.
                // PopulateAssessmentLabels calls back into GetAssessment in blank-form mode only,
                // so the recursion stops after one level.
                PopulateAssessmentLabels(response.Assessment, search.LanguageId);
            }
            catch (Exception)
            {
                return null;
            }

            return response;
        }

        /// <summary>
        /// Deletes the saved entry named by search.Assessment.Id.
        /// </summary>
        public ActionResultDto DeleteAssessment(AssessmentSearchDto search)
        {
            ActionResultDto dto = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                var assessmentEntry = realm.Find<AssessmentEntryRealm>(search.Assessment.Id.ToString());
                if (assessmentEntry == null)
                {
                    // A missing entry returns null rather than an invalid DTO, so callers must
                    // check for null.
                    return null;
                }

                realm.Write(() =>
                {
                    realm.Remove(assessmentEntry);
                });

                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;

        }

        /// <summary>
        /// Inserts or updates a saved entry and returns its numeric id in Id2. New entries get the
        /// next numeric id. fromSync true is for callers that are already inside a realm.Write
        /// transaction.
        /// </summary>
        public AssessmentActionResultDto UpdateAssessment(AssessmentCompleteDto assessmentComplete, bool isSynced = false, bool fromSync = false, bool isIncomplete = false)
        {
            AssessmentActionResultDto dto = new AssessmentActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                var isNewAssessment = assessmentComplete.IsNewAssessment;
                AssessmentEntryRealm realmAssessmentEntry = null;

                if (isNewAssessment)
                {
                    var assessmentEntries = realm.All<AssessmentEntryRealm>().ToList();

                    var lastId = "0";
                    if (!assessmentEntries.Any())
                    {
                        lastId = "0";
                    }
                    else 
                    {
                        // Sorted by the value from VellavoHelper.GetId rather than by the string,
                        // because a string sort would put "3" after "10".
                        lastId = assessmentEntries.OrderByDescending(x => VellavoHelper.GetId(x.Id)).First().Id;
                    }

                    // With stored ids "3" and "10", lastId is "10" and the new id is "11"; an
                    // empty store gives "1".
                    var newId = (VellavoHelper.GetId(lastId) + 1).ToString();

                    // The id is written into the DTO before serialization, so the stored JSON
                    // carries its own entry id.
                    assessmentComplete.Id = VellavoHelper.GetId(newId);

                    realmAssessmentEntry = new AssessmentEntryRealm() { Id = newId };
                }
                else
                {
                    // An entry that is not marked new but has no stored row is created under the
                    // caller's id instead of a fresh one.
                    realmAssessmentEntry = realm.All<AssessmentEntryRealm>().FirstOrDefault(x => x.Id == assessmentComplete.Id.ToString());

                    if (realmAssessmentEntry == null)
                    {
                        isNewAssessment = true;
                    }

                    if (isNewAssessment)
                    {
                        realmAssessmentEntry = new AssessmentEntryRealm() { Id = assessmentComplete.Id.ToString() };
                    }
                }

                // The normal path opens its own transaction and sets every field, including
                // IsIncomplete.
                if (!fromSync)
                {
                    realm.Write(() =>
                    {
                        realmAssessmentEntry.AssessmentId = assessmentComplete.Assessment.Id.ToString();
                        realmAssessmentEntry.IsSynced = isSynced;
                        realmAssessmentEntry.IsIncomplete = isIncomplete;
                        realmAssessmentEntry.UserId = assessmentComplete.UserId.ToString();
                        realmAssessmentEntry.CategoryId = assessmentComplete.CategoryId.ToString();
                        realmAssessmentEntry.Value = JsonConvert.SerializeObject(assessmentComplete);

                        realm.Add(realmAssessmentEntry, true);
                    });
                }
                else
                {
                    // No write is opened here because SyncAssessments and SubmitAssessment call
                    // this from inside their own realm.Write. IsIncomplete is left untouched on
                    // this path.
                    realmAssessmentEntry.AssessmentId = assessmentComplete.Assessment.Id.ToString();
                    realmAssessmentEntry.IsSynced = isSynced;
                    realmAssessmentEntry.UserId = assessmentComplete.UserId.ToString();
                    realmAssessmentEntry.CategoryId = assessmentComplete.CategoryId.ToString();
                    realmAssessmentEntry.Value = JsonConvert.SerializeObject(assessmentComplete);

                    realm.Add(realmAssessmentEntry, true);
                }
                    
                dto.Id2 = VellavoHelper.GetId(realmAssessmentEntry.Id);
                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;

        }

        #endregion

        #region Sync

        /// <summary>
        /// Counts finished, unsynced entries for all users. SyncAssessments uploads only the
        /// current user's entries, so this count can be higher than what one pass sends. Returns 0
        /// on any error.
        /// </summary>
        public int GetSyncLeftCount()
        {
            var realm = Realm.GetInstance(_realmConfiguration);

            try
            {
                var entries = realm.All<AssessmentEntryRealm>().Where(x => !x.IsSynced && !x.IsIncomplete).ToList();

                if (!entries.Any())
                {
                    return 0;
                }
                else
                {
                    return entries.Count;
                }
            }
            catch(Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Uploads the current user's finished, unsynced entries one by one. A failed upload leaves
        /// its entry unsynced for a later pass.
        /// </summary>
        public async void SyncAssessments()
        {
            // The pass is skipped when offline, when auto-sync has been turned off, or while
            // another pass is still running.
            if (!BaseViewModel.IsOnline || BaseViewModel.ShouldStopAutoSync || IsSyncing)
                return;

            IsSyncing = true;

            var realm = Realm.GetInstance(_realmConfiguration);

            try
            {
                var currentUserId = KeyDataService.Find<UserDto>("CurrentUser")?.Id.ToString();
                var entries = realm.All<AssessmentEntryRealm>().Where(x => !x.IsSynced && !x.IsIncomplete && x.UserId == currentUserId).ToList();
                if (!entries.Any())
                {
                    IsSyncing = false;
                    return;
                }

                // The position is tracked so that only a failure of the first entry in a pass
                // counts toward SyncRetryCount.
                var entryNumber = 0;
                foreach (var entry in entries)
                {
                    entryNumber++;
                    var assessmentComplete = JsonConvert.DeserializeObject<AssessmentCompleteDto>(entry.Value);
                    // These flags are set only on the uploaded copy; the stored entry keeps its
                    // JSON unless the upload succeeds.
                    assessmentComplete.IsSyncing = true;
                    assessmentComplete.IsNewAssessment = true;

                    try
                    {
                        AssessmentActionResultDto response = null;

                        // RHS-type assessments go to a separate delegate call; all other types,
                        // and entries without an Assessment, use UpdateAssessment.
                        if (assessmentComplete.Assessment != null && assessmentComplete.Assessment.Type == AssessmentType.RHS)
                        {
                            response = await FormsDelegate.UpdateRHSForm(assessmentComplete);
                        }
                        else
                        {
                            response = await FormsDelegate.UpdateAssessment(assessmentComplete);
                        }

                        // A rejected response is not an exception, so it does not count toward
                        // SyncRetryCount; the entry simply stays unsynced.
                        if (response.IsValid)
                        {
                            KeyDataService.Save<DateTime?>(BaseViewModel.LastSyncDateKey, DateTime.Now);
                            realm.Write(() =>
                            {
                                // Inside one transaction the local entry is removed and the
                                // server's copy is stored through UpdateAssessment in fromSync
                                // mode, which must not open a nested write.
                                entry.IsSynced = true;
                                realm.Add(entry, true);
                                realm.Remove(entry);

                                var updatedAssessment = response.Assessment;
                                var result = this.UpdateAssessment(updatedAssessment, true, true);
                                // A server copy that can't be saved leaves the uploaded entry in
                                // its place, marked as sent, rather than losing it.
                                if (!result.IsValid)
                                    result = this.UpdateAssessment(assessmentComplete, true, true);
                                if (result.IsValid && !IsTimerStopped)
                                {
                                    CurrentResolver.Resolve<IMvxMessenger>().Publish(new FormSyncedMessage(this));
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        if (entryNumber == 1)
                        {
                            SyncRetryCount++;
                            // Three first-entry failures, counted across passes, save
                            // StopAutoSyncKey and publish StopAutoSyncMessage.
                            if (SyncRetryCount >= 3)
                            {
                                KeyDataService.Save(BaseViewModel.StopAutoSyncKey, true);
                                CurrentResolver.Resolve<IMvxMessenger>().Publish(new StopAutoSyncMessage(this));
                            }
                        }

                        // Each failure is reported and the loop moves on to the next entry.
                        ExceptionHandler.HandleException(ex, "msgConnectionError", true);
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", true);
            }

            // Reached after normal completion and after the outer catch. The early return above
            // clears the flag itself.
            IsSyncing = false;
        }

        /// <summary>
        /// Uploads one entry on demand, without the online, auto-sync or IsSyncing checks and
        /// without checking the entry's flags. BackgroundActivityMessage is set active first and
        /// cleared on every exit path. Returns false for a missing entry, a rejected upload or an
        /// exception.
        /// </summary>
        public async Task<bool> SubmitAssessment(int entryId)
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            var realm = Realm.GetInstance(_realmConfiguration);
            try
            {
                var entry = realm.Find<AssessmentEntryRealm>(entryId.ToString());
                if (entry == null)
                {
                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
                    return false;
                }

                var assessmentComplete = JsonConvert.DeserializeObject<AssessmentCompleteDto>(entry.Value);
                assessmentComplete.IsSyncing = true;
                assessmentComplete.IsNewAssessment = true;

                AssessmentActionResultDto response = null;
                if (assessmentComplete.Assessment != null && assessmentComplete.Assessment.Type == AssessmentType.RHS)
                {
                    response = await this.FormsDelegate.UpdateRHSForm(assessmentComplete);
                }
                else
                {
                    response = await this.FormsDelegate.UpdateAssessment(assessmentComplete);
                }

                if (response.IsValid)
                {
                    KeyDataService.Save<DateTime?>(BaseViewModel.LastSyncDateKey, DateTime.Now);

                    // Same swap as in SyncAssessments: the entry is removed and the server copy
                    // stored in one transaction.
                    realm.Write(() =>
                    {
                        entry.IsSynced = true;
                        realm.Add(entry, true);
                        realm.Remove(entry);

                        var updatedAssessment = response.Assessment;
                        var result = this.UpdateAssessment(updatedAssessment, true, true);
                        if (!result.IsValid)
                            result = this.UpdateAssessment(assessmentComplete, true, true);
                        // Published whether or not the timer is stopped, unlike SyncAssessments.
                        if (result.IsValid)
                        {
                            CurrentResolver.Resolve<IMvxMessenger>().Publish(new FormSyncedMessage(this));
                        }
                    });

                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
                    return true;
                }
                else
                {
                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
                    return false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", true);
                Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
                return false;
            }
        }

        #endregion

        #region Downloaded form Info

        /// <summary>
        /// Returns one item per downloaded assessment per language, with ModifiedDate read from the
        /// stored JSON. Returns null on any error and an empty list when nothing is stored.
        /// </summary>
        public List<OfflineFormDto> GetOfflineForms()
        {
            var realm = Realm.GetInstance(_realmConfiguration);
            List<OfflineFormDto> response = new List<OfflineFormDto>();
            try
            {
                var offlineForms = realm.All<AssessmentRealm>().ToList();
                if (offlineForms.Any())
                {
                    foreach (var offlineForm in offlineForms)
                    {
                        OfflineFormDto offlineFormDto = new OfflineFormDto();

                        var assessment = JsonConvert.DeserializeObject<AssessmentDto>(offlineForm.Value);
                        offlineFormDto.AssessmentId = assessment.Id;
                        offlineFormDto.LanguageId = VellavoHelper.GetId(offlineForm.LanguageId);
                        offlineFormDto.ModifiedDate = assessment.ModifiedDate;

                        response.Add(offlineFormDto);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return response;
        }

        #endregion

        #region Populate labels/langs

        /// <summary>
        /// Blanks the assessment name, group names, question labels and option texts, recursing
        /// through sub-questions via ClearQuestionLabels.
        /// </summary>
        private void ClearAssessmentLabels(AssessmentDto assessment)
        {
            assessment.Name = null;

            foreach (var group in assessment.Groups)
            {
                group.Name = null;

                foreach (var question in group.Questions)
                {
                    ClearQuestionLabels(question);
                }
            }
        }

        /// <summary>
        /// Recursive; a question with null or empty SubQuestions ends that branch.
        /// </summary>
        private void ClearQuestionLabels(QuestionDto question)
        {
            question.Label = null;

            if (question.Options != null && question.Options.Count > 0)
            {
                foreach (var option in question.Options)
                {
                    option.OptionText = null;
                }
            }

            if (question.SubQuestions == null || question.SubQuestions.Count == 0)
            {
                return;
            }

            foreach (var subQuestion in question.SubQuestions)
            {
                ClearQuestionLabels(subQuestion);
            }
        }

        /// <summary>
        /// Loads the same assessment in the target language through GetAssessment and copies names
        /// onto the given one. Groups and questions are matched by Id; an unmatched group or
        /// question keeps its current text.
        /// </summary>
        private void PopulateAssessmentLabels(AssessmentDto assessment, int languageId, bool populateOnlyAssessment = false)
        {
            var langAssessment = this.GetAssessment(new AssessmentSearchDto() { AssessmentId = assessment.Id, LanguageId = languageId });
            // Without a downloaded copy in that language, the assessment keeps its current labels.
            if (langAssessment == null || langAssessment.Assessment == null)
            {
                return;
            }

            var langAss = langAssessment.Assessment;
            var langQuestions = langAss.Groups.SelectMany(x => x.Questions).ToList();

            assessment.Name = langAss.Name;

            // Callers that need only the title can stop after the name.
            if (populateOnlyAssessment)
            {
                return;
            }

            foreach (var group in assessment.Groups)
            {
                var langGroup = langAss.Groups.FirstOrDefault(x => x.Id == group.Id);
                if (langGroup == null)
                {
                    continue;
                }

                group.Name = langGroup.Name;

                foreach (var question in group.Questions)
                {
                    var langQues = langGroup.Questions.FirstOrDefault(x => x.Id == question.Id);
                    if (langQues == null)
                    {
                        continue;
                    }

                    PopulateQuestionLabels(question, langQues);
                }
            }
        }

        /// <summary>
        /// Copies the label, then option texts and sub-question labels matched by Id, recursing
        /// into sub-questions.
        /// </summary>
        private void PopulateQuestionLabels(QuestionDto question, QuestionDto langQues)
        {
            if (langQues == null)
            {
                return;
            }

            question.Label = langQues.Label;

            if (question.Options != null && question.Options.Count > 0)
            {
                var langOptions = langQues.Options;
                foreach (var option in question.Options)
                {
                    var langOption = langOptions.FirstOrDefault(x => x.Id == option.Id);

                    // Unlike unmatched groups and questions, an unmatched option gets a null text
                    // instead of keeping its current one.
                    option.OptionText = langOption?.OptionText;
                }
            }

            if (question.SubQuestions != null && question.SubQuestions.Count > 0)
            {
                var langSubQuestions = langQues.SubQuestions;
                foreach (var subQuestion in question.SubQuestions)
                {
                    var langSubQuestion = langSubQuestions.FirstOrDefault(x => x.Id == subQuestion.Id);

                    PopulateQuestionLabels(subQuestion, langSubQuestion);
                }
            }
        }

        #endregion

        #region User assessment

        /// <summary>
        /// Replaces the user's whole assignment list, keyed by UserId. A null or empty input stores
        /// an empty list, which makes GetCategories hide every category and GetAllForms list no
        /// startable assessments for that user.
        /// </summary>
        public ActionResultDto SaveUserAssessment(UserAssessmentDto userAssessment)
        {
            ActionResultDto dto = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);

                var realmUserAssessment = realm.Find<UserAssessmentRealm>(userAssessment.UserId.ToString());
                if (realmUserAssessment == null)
                {
                    realmUserAssessment = new UserAssessmentRealm() { UserId = userAssessment.UserId.ToString() };
                }

                realm.Write(() =>
                {
                    // The list is cleared first, so ids dropped from the input do not survive.
                    realmUserAssessment.AssessmentIds.Clear();

                    if (userAssessment.AssessmentIds != null && userAssessment.AssessmentIds.Count > 0)
                    {
                        foreach (var assessmentId in userAssessment.AssessmentIds)
                        {
                            realmUserAssessment.AssessmentIds.Add(assessmentId.ToString());
                        }
                    }

                    realm.Add(realmUserAssessment, true);
                });

                dto.IsValid = true;
            }
            catch (Exception)
            {
            }

            return dto;
        }

        #endregion

        /// <summary>
        /// IsTimerStopped also stops SyncAssessments from publishing FormSyncedMessage.
        /// </summary>
        public void StopTimer()
        {
            IsTimerStopped = true;
            Timer.Stop();
        }

        /// <summary>
        /// The flag is cleared before the timer restarts, so later passes publish FormSyncedMessage
        /// again.
        /// </summary>
        public void RestartTimer()
        {
            IsTimerStopped = false;
            Timer.Start();
        }

        /// <summary>
        /// Builds an RHS summary from one saved entry. It returns null when the entry is missing or
        /// on any error, including a group list that is empty or null.
        /// </summary>
        public RHSSummaryDto GetRHSSummary(int entryId)
        {
            var realm = Realm.GetInstance(_realmConfiguration);

            RHSSummaryDto response = new RHSSummaryDto();
            try
            {
                var assessmentEntry = realm.Find<AssessmentEntryRealm>(entryId.ToString());
                if (assessmentEntry == null)
                {
                    return null;
                }

                var assessmentComplete = JsonConvert.DeserializeObject<AssessmentCompleteDto>(assessmentEntry.Value);
                var assessment = assessmentComplete.Assessment;

                // First() throws on an empty group list, and the catch then returns null.
                var group = assessment.Groups?.First();
                if (group != null && group.Questions != null && group.Questions.Count > 0)
                {
                    // InstitutionName is taken from the Value of the question with Id 1 in the
                    // first group, when present.
                    var insName = group.Questions.FirstOrDefault(x => x.Id == 1);
                    if (insName != null)
                    {
                        response.InstitutionName = insName.Value;
                    }
                }

                var seriousGroup = assessment.Groups.FirstOrDefault(x => x.Id == 4);
                if (seriousGroup != null && seriousGroup.Questions != null)
                {
                    // Only selected SingleCheckboxWithText questions of the group with Id 4 are
                    // listed.
                    response.SeriousProblems = seriousGroup.Questions.Where(x => x.Type == QuestionType.SingleCheckboxWithText && x.IsSelected).ToList();
                }

                if (assessmentComplete.RHSEntry != null)
                {
                    response.RHSScores = assessmentComplete.RHSEntry.RHSScores;
                    response.Grade = assessmentComplete.RHSEntry.Grade;
                }

                // Score groups are returned in Sorder order.
                response.ScoreGroups = assessment.Groups.Where(x => x.Type == QuestionGroupType.RHSScore).OrderBy(x => x.Sorder).ToList();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", true);
                return null;
            }

            return response;
        }
    }
}
