// Stand-in for the app's backend JSON web service: the in-memory state (seeded from seed.json) and the logic
// of every service name a job reaches. All calls run one at a time under one lock, answer included.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Calnetro.Core.CommonBusiness.Contract.Dto;
using Calnetro.Core.Core.Dto;
using Newtonsoft.Json;
using TalvoMex.Core;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Notification.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;

namespace TalvoMex.Server
{
    /// <summary>
    /// The contents of seed.json. Forms are written in English (language 1); Translations maps a language
    /// id to English text -> translated text, and the forms of that language are made from it at start.
    /// </summary>
    public class Seed
    {
        public TenantDto Tenant { get; set; }
        public List<UserDto> Users { get; set; }
        public List<CategoryDto> Categories { get; set; }
        public List<AssessmentDto> Forms { get; set; }
        public Dictionary<int, Dictionary<string, string>> Translations { get; set; }
        public List<LanguageTextDto> LanguageTexts { get; set; }
        public List<UserAssessmentDto> Assignments { get; set; }
        public List<NotificationDto> Notifications { get; set; }
    }

    public class Backend
    {
        const int English = 1;

        readonly object _lock = new object();
        readonly Seed _seed;
        readonly Dictionary<int, List<AssessmentDto>> _forms = new Dictionary<int, List<AssessmentDto>>();
        readonly List<AssessmentCompleteDto> _entries = new List<AssessmentCompleteDto>();
        readonly List<(int UserId, DateTime Time, AlneliaDeviceInfoDto Device)> _logins = new List<(int, DateTime, AlneliaDeviceInfoDto)>();
        readonly Dictionary<string, Func<string, object>> _services;
        int _nextEntryId = 1;

        public Backend(string seedFile)
        {
            _seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedFile));
            foreach (var user in _seed.Users)
                user.Tenants = user.Tenants ?? new List<TenantDto> { _seed.Tenant };
            _forms[English] = _seed.Forms;
            foreach (var language in _seed.Translations ?? new Dictionary<int, Dictionary<string, string>>())
                _forms[language.Key] = _seed.Forms.Select(f => Translate(Clone(f), language.Value)).ToList();
            // The app walks Options/SubQuestions/Constraints of every question of a group without null checks
            // (constraint evaluation, label population), so they are sent as empty lists, never null.
            foreach (var question in _forms.Values.SelectMany(x => x).SelectMany(Questions))
            {
                question.Options = question.Options ?? new List<OptionDto>();
                question.SubQuestions = question.SubQuestions ?? new List<QuestionDto>();
                question.Constraints = question.Constraints ?? new List<QuestionConstraintDto>();
            }
            // The RHS form screen's filters read RHS on every question of a group, so RHS forms carry it on all.
            foreach (var question in _forms.Values.SelectMany(x => x).Where(f => f.Type == AssessmentType.RHS).SelectMany(f => f.Groups).SelectMany(g => g.Questions))
                question.RHS = question.RHS ?? new RHSQuestionDto();

            _services = new Dictionary<string, Func<string, object>>(StringComparer.OrdinalIgnoreCase)
            {
                ["User.ValidatePhoneNo"] = b => ValidatePhoneNo(Read<UserSearchDto>(b)),
                ["User.GenerateOtp"] = b => GenerateOtp(Read<LoginDto>(b)),
                ["User.UpdatePassword"] = b => UpdateHash(Read<UserDto>(b), false),
                ["User.UpdatePin"] = b => UpdateHash(Read<UserDto>(b), true),
                ["User.CreateLoginHistory"] = b => CreateLoginHistory(Read<LoginDto>(b)),
                ["User.GetHomeData"] = b => GetHomeData(Read<HomeSearchDto>(b)),
                ["User.Login"] = b => Login(Read<LoginDto>(b)),
                ["User.Update"] = b => Update(Read<UserDto>(b)),
                ["Forms.GetSyncData"] = b => GetSyncData(Read<FormsSearchDto>(b)),
                ["Forms.UpdateAssessment"] = b => StoreEntry(Read<AssessmentCompleteDto>(b)),
                ["Forms.UpdateRHSForm"] = b => StoreEntry(Read<AssessmentCompleteDto>(b)),
                ["Notification.GetUserNotifications"] = b => GetUserNotifications(Read<NotificationSearchDto>(b)),
            };
        }

        public Func<string, object> Find(string serviceName)
        {
            Func<string, object> service;
            return _services.TryGetValue(serviceName, out service) ? service : null;
        }

        /// <summary>Runs a service on the request body and returns the answer as JSON.</summary>
        public string Call(Func<string, object> service, string body)
        {
            lock (_lock)
                return JsonConvert.SerializeObject(service(body));
        }

        #region User

        ActionResultDto<UserDto> ValidatePhoneNo(UserSearchDto search)
        {
            // An inactive user is found too: the app reads Data.Status and refuses it itself.
            var user = UserByPhone(search?.UserName);
            return new ActionResultDto<UserDto> { IsValid = user != null, Data = user };
        }

        ActionResultDto<LoginDto> GenerateOtp(LoginDto login)
        {
            var user = UserByPhone(login?.User?.PhoneNo);
            if (!IsActive(user))
                return new ActionResultDto<LoginDto>();
            // The app shows the OTP and compares it itself (VerifyOtpViewModel).
            var otp = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
            return new ActionResultDto<LoginDto> { IsValid = true, Data = new LoginDto { Otp = otp, User = new UserDto { Id = user.Id, PhoneNo = user.PhoneNo } } };
        }

        ActionResultDto<UserDto> UpdateHash(UserDto sent, bool pin)
        {
            var user = sent == null ? null : UserById(sent.Id) ?? UserByPhone(sent.PhoneNo);
            var hash = pin ? sent?.PinHash : sent?.PasswordHash;
            if (!IsActive(user) || string.IsNullOrEmpty(hash))
                return new ActionResultDto<UserDto>();
            if (pin)
                user.PinHash = hash;
            else
                user.PasswordHash = hash;
            return new ActionResultDto<UserDto> { IsValid = true, Data = user };
        }

        ActionResultDto<LoginDto> CreateLoginHistory(LoginDto login)
        {
            var user = UserById(login?.User?.Id ?? 0);
            if (user == null)
                return new ActionResultDto<LoginDto>();
            _logins.Add((user.Id, DateTime.UtcNow, login.DeviceInfo));
            return new ActionResultDto<LoginDto> { IsValid = true, Data = login };
        }

        ActionResultDto<HomeDto> GetHomeData(HomeSearchDto search)
        {
            var user = UserById(search?.UserId ?? 0);
            var valid = IsActive(user);
            return new ActionResultDto<HomeDto> { IsValid = true, Data = new HomeDto { IsInvalidUser = !valid, User = valid ? user : null } };
        }

        LoginResultDto Login(LoginDto login)
        {
            // The user name is the e-mail address or the phone number; the app sends ComputeHash(password).
            var name = login?.Username?.Trim();
            var user = string.IsNullOrEmpty(name) ? null
                : _seed.Users.FirstOrDefault(u => string.Equals(u.Email, name, StringComparison.OrdinalIgnoreCase)) ?? UserByPhone(name);
            if (!IsActive(user) || !string.Equals(user.PasswordHash, login.PasswordHash, StringComparison.OrdinalIgnoreCase))
                return new LoginResultDto();
            return new LoginResultDto { Status = ResultStatus.OK, Token = Guid.NewGuid().ToString("N"), User = user };
        }

        /// <summary>Sign-up (Id 0) creates the user; an existing Id updates the profile fields.</summary>
        UserActionResultDto Update(UserDto sent)
        {
            if (sent == null)
                return new UserActionResultDto();
            var result = new UserActionResultDto();
            result.IsValidEmail = !string.IsNullOrWhiteSpace(sent.Email)
                && !_seed.Users.Any(u => u.Id != sent.Id && string.Equals(u.Email, sent.Email.Trim(), StringComparison.OrdinalIgnoreCase));
            var samePhone = UserByPhone(sent.PhoneNo);
            if (!result.IsValidEmail || (samePhone != null && samePhone.Id != sent.Id))
                return result;

            var user = UserById(sent.Id);
            if (sent.Id != 0 && user == null)
                return result;
            if (user == null)
            {
                user = sent;
                user.Id = _seed.Users.Max(u => u.Id) + 1;
                user.Email = sent.Email.Trim();
                user.Password = null;
                user.Pin = null;
                user.Tenants = new List<TenantDto> { _seed.Tenant };
                _seed.Users.Add(user);
                result.IsNewUser = true;
            }
            else
            {
                user.FirstName = sent.FirstName;
                user.LastName = sent.LastName;
                user.Email = sent.Email.Trim();
                user.PhoneNo = sent.PhoneNo;
                user.Gender = sent.Gender;
                user.Dob = sent.Dob;
            }
            result.IsValid = true;
            result.User = user;
            return result;
        }

        #endregion

        #region Forms

        ActionResultDto<SyncDataDto> GetSyncData(FormsSearchDto search)
        {
            var user = UserById(search?.UserId ?? 0);
            if (!IsActive(user))
                return new ActionResultDto<SyncDataDto>();

            // No assignment row: every form of the user's tenant is the user's (the app reads it the same way).
            var assigned = _seed.Assignments.FirstOrDefault(a => a.UserId == user.Id);
            Func<AssessmentDto, bool> mine = f => user.Tenants.Any(t => t.Id == f.TenantId)
                && (assigned == null || assigned.AssessmentIds.Contains(f.Id));
            var offline = search.OfflineForms ?? new List<OfflineFormDto>();
            List<AssessmentDto> asked;
            _forms.TryGetValue(search.LanguageId, out asked);

            var data = new SyncDataDto();
            // Categories carry their forms in the asked language (HomeViewModel.SyncData reads category.Forms).
            data.Categories = _seed.Categories.Where(c => user.Tenants.Any(t => t.Id == c.TenantId)).Select(c =>
            {
                var category = Clone(c);
                category.Forms = (asked ?? new List<AssessmentDto>()).Where(f => f.CategoryId == c.Id && mine(f)).ToList();
                return category;
            }).ToList();
            // Every language of the user's forms, except copies the device already holds unchanged
            // (EnterPinViewModel saves each under its language, so a later language change finds them).
            data.Assessments = _forms.SelectMany(l => l.Value
                .Where(f => mine(f) && !offline.Any(o => o.AssessmentId == f.Id && o.LanguageId == l.Key && o.ModifiedDate >= f.ModifiedDate))
                .Select(f => new AssessmentLanguageDto { LanguageId = l.Key, Assessment = f })).ToList();
            data.LanguageTexts = _seed.LanguageTexts;
            data.UserAssessment = assigned;
            data.SubmittedAssessments = _entries.Where(e => e.UserId == user.Id).ToList();
            return new ActionResultDto<SyncDataDto> { IsValid = true, Data = data };
        }

        /// <summary>
        /// Forms.UpdateAssessment and Forms.UpdateRHSForm: stores the submitted entry under a new server id and
        /// returns it as the app keeps it (FormsService.SyncAssessments saves the answer in place of its row:
        /// IsNewAssessment true, so it takes the next local id; kept under the server id it would overwrite a
        /// local draft that happens to have that id).
        /// </summary>
        AssessmentActionResultDto StoreEntry(AssessmentCompleteDto entry)
        {
            if (entry == null || entry.Assessment == null)
                return new AssessmentActionResultDto();
            if (!IsActive(UserById(entry.UserId)))
                return new AssessmentActionResultDto { IsInvalidUser = true };

            entry.Id = _nextEntryId++;
            entry.IsNewAssessment = true;
            entry.IsSyncing = false;
            entry.IsSynced = true;
            entry.SyncDate = DateTime.UtcNow;
            ScoreGroups(entry.Assessment);
            _entries.Add(entry);
            return new AssessmentActionResultDto { IsValid = true, Id2 = entry.Id, Assessment = entry };
        }

        /// <summary>
        /// The per-group totals the review screen shows (RHSSummaryControl), which the app never computes:
        /// scores of RHSScore questions, of RHSBonus questions and of flagged RHSScore questions, with counts.
        /// </summary>
        static void ScoreGroups(AssessmentDto assessment)
        {
            foreach (var group in assessment.Groups ?? new List<QuestionGroupDto>())
            {
                var questions = (group.Questions ?? new List<QuestionDto>()).Where(q => q.RHS != null).ToList();
                var scored = questions.Where(q => q.Type == QuestionType.RHSScore).ToList();
                var bonus = questions.Where(q => q.Type == QuestionType.RHSBonus).ToList();
                var flagged = scored.Where(q => q.IsFlagged).ToList();
                group.TotalCount = scored.Count;
                group.BonusCount = bonus.Count;
                group.FlagCount = flagged.Count;
                group.InternalTotalScore = scored.Sum(q => q.RHS.InternalScore ?? 0);
                group.ExternalTotalScore = scored.Sum(q => q.RHS.ExternalScore ?? 0);
                group.InternalBonusScore = bonus.Sum(q => q.RHS.InternalScore ?? 0);
                group.ExternalBonusScore = bonus.Sum(q => q.RHS.ExternalScore ?? 0);
                group.InternalFlagScore = flagged.Sum(q => q.RHS.InternalScore ?? 0);
                group.ExternalFlagScore = flagged.Sum(q => q.RHS.ExternalScore ?? 0);
            }
        }

        #endregion

        #region Notification

        NotificationSearchResultDto GetUserNotifications(NotificationSearchDto search)
        {
            var user = UserById(search?.UserId ?? 0);
            if (user == null)
                return new NotificationSearchResultDto();
            // A notification with no UserIds is for everyone in its tenant.
            var list = _seed.Notifications
                .Where(n => user.Tenants.Any(t => t.Id == n.TenantId) && (n.UserIds.Count == 0 || n.UserIds.Contains(user.Id)))
                .OrderByDescending(n => n.CreatedDate).ToList();
            return new NotificationSearchResultDto { IsValid = true, NotificationsList = list };
        }

        #endregion

        #region Helpers

        UserDto UserById(int id)
        {
            return _seed.Users.FirstOrDefault(u => u.Id == id);
        }

        /// <summary>Matches the last 10 digits, so "+91 98765-43210" finds 9876543210.</summary>
        UserDto UserByPhone(string phone)
        {
            var digits = Digits(phone);
            return digits.Length == 0 ? null : _seed.Users.FirstOrDefault(u => Digits(u.PhoneNo) == digits);
        }

        static string Digits(string phone)
        {
            var digits = new string((phone ?? "").Where(char.IsDigit).ToArray());
            return digits.Length > 10 ? digits.Substring(digits.Length - 10) : digits;
        }

        static bool IsActive(UserDto user)
        {
            return user != null && user.Status == UserStatus.Active;
        }

        static T Read<T>(string body)
        {
            return JsonConvert.DeserializeObject<T>(body);
        }

        static T Clone<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        /// <summary>Every question of a form, with sub-questions and RHS follow-up questions at any depth.</summary>
        static IEnumerable<QuestionDto> Questions(AssessmentDto form)
        {
            return form.Groups.SelectMany(g => g.Questions).SelectMany(Questions);
        }

        static IEnumerable<QuestionDto> Questions(QuestionDto question)
        {
            if (question == null)
                yield break;
            yield return question;
            var children = (question.SubQuestions ?? new List<QuestionDto>())
                .Concat(new[] { question.RHS?.Question1, question.RHS?.Question2, question.RHS?.Question3 });
            foreach (var child in children)
                foreach (var q in Questions(child))
                    yield return q;
        }

        static AssessmentDto Translate(AssessmentDto form, Dictionary<string, string> texts)
        {
            Func<string, string> t = s => s != null && texts.ContainsKey(s) ? texts[s] : s;
            form.Name = t(form.Name);
            foreach (var group in form.Groups)
                group.Name = t(group.Name);
            foreach (var question in Questions(form))
            {
                question.Label = t(question.Label);
                question.Hint = t(question.Hint);
                question.Info = t(question.Info);
                foreach (var option in question.Options ?? new List<OptionDto>())
                    option.OptionText = t(option.OptionText);
            }
            return form;
        }

        #endregion
    }
}
