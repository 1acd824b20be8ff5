/*
 * Models one form question as exchanged in JSON, with its options, sub-questions, constraints,
 * media and RHS data. It also has JsonIgnore helpers that sort question types into groups and
 * decide whether the question is answered. IsValidated is the central check. It branches on Type,
 * uses TakesUserInput, HasMultipleOptions and IsListWithOptions to pick a rule, and recurses into
 * the RHS selected external question. The JsonIgnore members are neither written nor read by
 * Newtonsoft.Json, so values such as MinimumSelection, IsVisible and IsExpanded must be set on the
 * client.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class QuestionDto
    {
        public int Id { get; set; }

        public QuestionType Type { get; set; }

        public string Label { get; set; }

        public int Sorder { get; set; }
        public List<OptionDto> Options { get; set; }
        public string Answer { get; set; }
        public string Value { get; set; }
        public double? MaxScore { get; set; }
        public double SecuredScore { get; set; }
        public QuestionStatus Status { get; set; }
        public bool IsMandatory { get; set; }
        public int SerialNo { get; set; }
        public bool IsFlagged { get; set; }
        public int? FieldsCount { get; set; }
        public string Hint { get; set; }
        public bool IsIndented { get; set; }
        public List<QuestionDto> SubQuestions { get; set; }
        public bool IsSelected { get; set; }
        public List<QuestionConstraintDto> Constraints { get; set; }
        public MediaDto Media { get; set; }
        public RHSQuestionDto RHS { get; set; }
        public string Info { get; set; }

        [JsonIgnore]
        public bool IsIncomplete { get; set; }

        [JsonIgnore]
        public bool IsExternalIncomplete { get; set; }

        /// <summary>
        /// True when the question counts as answered. The branches run in order and the first one
        /// matching Type returns, so a type caught early never reaches a later rule.
        /// </summary>
        [JsonIgnore]
        public bool IsValidated
        {
            get
            {
                // These types always pass, even when mandatory, because the check comes before
                // IsMandatory is looked at.
                if (Type == QuestionType.Title || Type == QuestionType.Subtitle || Type == QuestionType.ISGuide || Type == QuestionType.SingleCheckbox)
                    return true;

                // Every rule below applies only to mandatory questions.
                if (IsMandatory == false)  //no need to check validation
                    return true;

                // An RHS group is valid when each sub-question that has options has at least one
                // selected. RHSComment sub-questions and those without options are skipped.
                // Example: A has one option selected, B is RHSComment, C has three options and
                // none selected; the loop stops at C and returns false.
                if (Type == QuestionType.RHSTitle || Type == QuestionType.RHSBonusOld)
                {
                    if (SubQuestions == null || SubQuestions.Count == 0)
                        return true;

                    bool isValid = true;
                    foreach (var subQues in SubQuestions)
                    {
                        if (subQues.Type == QuestionType.RHSComment || subQues.Options == null || subQues.Options.Count == 0)
                            continue;

                        if (!subQues.Options.Any(x => x.IsSelected))
                        {
                            isValid = false;
                            break;
                        }
                    }

                    return isValid;
                }

                if (Type == QuestionType.ISTitle)
                {
                    if (SubQuestions == null || SubQuestions.Count == 0)
                        return true;

                    bool isValid = true;
                    // The first sub-question acts as the selector, and the group fails until one
                    // of its options is selected.
                    var selectedOption = SubQuestions.First().Options.FirstOrDefault(x => x.IsSelected);
                    if (selectedOption == null)
                        return false;

                    // With no mappings on the selected option, the selection alone makes the group
                    // valid.
                    if (selectedOption.OptionMappingDto != null && selectedOption.OptionMappingDto.Count > 0)
                    {
                        var dependentQuesIds = selectedOption.OptionMappingDto.Select(x => x.QuestionId).ToList();
                        // Only sub-questions named by the selected option's mappings are checked,
                        // so unmapped mandatory sub-questions are ignored.
                        var validQuestions = SubQuestions.Where(x => dependentQuesIds.Contains(x.Id)).ToList();
                        foreach (var subQues in validQuestions)
                        {
                            if (subQues.IsMandatory == false)
                                continue;

                            if (subQues.Type == QuestionType.MultipleTextfield)
                            {
                                if (!string.IsNullOrEmpty(subQues.Value))
                                {
                                    // Value holds entries joined by "||", and empty pieces are
                                    // dropped. Example: MinimumSelection 3 and Value "a||b||"
                                    // split to ["a","b"]; 2 < 3, so the group is invalid.
                                    var val = subQues.MinimumSelection;
                                    if (val > 0)
                                    {
                                        string[] strSep = new string[] { "||" };
                                        var values = subQues.Value.Split(strSep, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                                        if (values.Count < val)
                                        {
                                            isValid = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty value fails only when a minimum is set; with
                                    // MinimumSelection 0 it passes.
                                    if (subQues.MinimumSelection > 0)
                                    {
                                        isValid = false;
                                        break;
                                    }
                                }
                            }
                            else if (subQues.TakesUserInput)
                            {
                                // Other free-input types need a non-empty Value. MultipleTextfield
                                // is also a free-input type, but the branch above handles it
                                // first.
                                if (string.IsNullOrEmpty(subQues.Value))
                                {
                                    isValid = false;
                                    break;
                                }
                            }
                            else if (subQues.HasMultipleOptions && subQues.Options != null)
                            {
                                // Like a top-level option question, it needs an option selected;
                                // a ranking is answered by its ranks instead.
                                if (subQues.Type != QuestionType.RankingDropdown && !subQues.Options.Any(x => x.IsSelected))
                                {
                                    isValid = false;
                                    break;
                                }

                                // In a list with options, the last option needs text in Value;
                                // choosing it with empty text fails.
                                if (subQues.IsListWithOptions)
                                {
                                    var lastOption = subQues.Options.Last();
                                    if (lastOption.IsSelected)
                                    {
                                        if (string.IsNullOrEmpty(subQues.Value))
                                        {
                                            isValid = false;
                                            break;
                                        }
                                    }
                                }

                                if (subQues.MinimumSelection > 0)
                                {
                                    // Example: MinimumSelection 2 with one option checked gives 1
                                    // < 2, so the group is invalid.
                                    var selCount = subQues.Options.Count(x => x.IsSelected);
                                    if (selCount < subQues.MinimumSelection)
                                    {
                                        isValid = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    return isValid;
                }

                // For a top-level list with options, selecting the last option requires non-empty
                // Value; otherwise at least one option must be selected. Null Options passes here.
                if (Type == QuestionType.CheckBoxListWithOptions || Type == QuestionType.DropDownWithOptions || Type == QuestionType.RadioButtonListWithOptions)
                {
                    if (Options == null)
                        return true;

                    var lastOption = Options.Last();
                    if (lastOption.IsSelected)
                    {
                        if (string.IsNullOrEmpty(Value))
                            return false;
                        else
                            return true;
                    }

                    var opts = Options.Where(x => x.IsSelected);
                    if (!opts.Any())
                        return false;
                    else
                        return true;
                }

                // Every option needs an SOrder rank and no two ranks may match. Ranks 1,2,2 form a
                // group of 2 and fail; 1,2,3 pass. Gaps are not checked, so 1,5,9 also pass.
                if (Type == QuestionType.RankingDropdown)
                {
                    if (Options.Any(x => !x.SOrder.HasValue))
                        return false;

                    var ranks = Options.Select(x => x.SOrder.Value).ToList();
                    if (ranks.GroupBy(n => n).Any(c => c.Count() > 1))
                        return false;
                    else
                        return true;
                }

                if (Type == QuestionType.AudioWithText)
                {
                    // && binds tighter than ||, so this reads as (Media with Bytes) or non-empty
                    // Value: either a recording or text answers it.
                    if (Media != null && Media.Bytes != null || !string.IsNullOrEmpty(Value))
                    {
                        return true;
                    }
                    return false;
                }

                // An unchecked box passes; a checked one requires text in Value.
                if (Type == QuestionType.SingleCheckboxWithText)
                {
                    if (IsSelected)
                    {
                        if (string.IsNullOrEmpty(Value))
                            return false;
                        else
                            return true;
                    }

                    return true;
                }

                if (Type == QuestionType.SingleCheckbox)
                {
                    return true;
                }

                // When selected, the number, area and comment on RHS must all be non-empty; when
                // unselected it passes.
                if (Type == QuestionType.PhysicalInfrastucture)
                {
                    if (IsSelected)
                    {
                        if (RHS != null)
                        {
                            if (!string.IsNullOrEmpty(RHS.PhysicalInfraNumber) && !string.IsNullOrEmpty(RHS.PhysicalInfraArea) && !string.IsNullOrEmpty(RHS.PhysicalInfraComment))
                                return true;
                        }

                        return false;
                    }
                    else
                        return true;
                }

                // RHSScore needs an ExternalScore and RHSBonus does not. In both, if the score
                // maps to a follow-up question, that question's own IsValidated must pass; this
                // also passes when the follow-up is not mandatory.
                if (Type == QuestionType.RHSScore || Type == QuestionType.RHSBonus)
                {
                    var rhsEntry = RHS;
                    if (rhsEntry == null)
                        return false;

                    if (Type != QuestionType.RHSBonus)
                    {
                        if (!rhsEntry.ExternalScore.HasValue)
                            return false;
                    }

                    var ques = rhsEntry.SelectedExternalQuestion;
                    if (ques != null)
                    {
                        if (!ques.IsValidated)
                            return false;
                    }

                    return true;
                }

                if (Type == QuestionType.MultipleNameNumberText)
                {
                    if (string.IsNullOrEmpty(Value))
                        return false;
                    else
                    {
                        // Beyond non-empty text, the parsed values must yield at least one entry.
                        var values = VellavoHelper.GetQuestionValues(Value);
                        if (!values.Any())
                            return false;

                        return true;
                    }
                }

                // This is the fallback for every other mandatory type. Option types need a
                // selected option, and null Options fails here, unlike the list-with-options
                // branch. All other types need a non-empty Value.
                if (HasMultipleOptions)
                {
                    if (Options == null)
                        return false;

                    var opts = Options.Where(x => x.IsSelected);
                    if (!opts.Any())
                        return false;
                }
                else
                {
                    if (string.IsNullOrEmpty(Value))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Types answered by typing into Value. ISTitle sub-question validation uses this.
        /// </summary>
        [JsonIgnore]
        public bool TakesUserInput
        {
            get
            {
                if (Type == QuestionType.ShortText || Type == QuestionType.MultiLine || Type == QuestionType.WholeNumber
                    || Type == QuestionType.Decimal || Type == QuestionType.Date || Type == QuestionType.DateRange
                    || Type == QuestionType.Time || Type == QuestionType.Progress || Type == QuestionType.RHSComment || Type == QuestionType.MultipleTextfield
                    || Type == QuestionType.MultipleNameNumberText || Type == QuestionType.PhoneNumber)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Types answered by picking from Options. It covers both single-choice and multiple-choice
        /// types and also RankingDropdown.
        /// </summary>
        [JsonIgnore]
        public bool HasMultipleOptions
        {
            get
            {
                if (Type == QuestionType.CheckBoxList || Type == QuestionType.RadioButtonList || Type == QuestionType.DropDown
                    || Type == QuestionType.DropDownWithOptions || Type == QuestionType.RadioButtonListWithOptions
                    || Type == QuestionType.CheckBoxListWithOptions || Type == QuestionType.RHSInternal || Type == QuestionType.RHSExternal
                    || Type == QuestionType.RHSProcess || Type == QuestionType.RadioButtonListHorizontal || Type == QuestionType.RankingDropdown)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// IsVisible and IsExpanded start true and are kept only on the client.
        /// </summary>
        [JsonIgnore]
        public bool IsVisible { get; set; } = true;

        [JsonIgnore]
        public bool IsExpanded { get; set; } = true;

        [JsonIgnore]
        public bool IsDisplayOnly
        {
            get
            {
                if (Type == QuestionType.Title || Type == QuestionType.Subtitle)
                    return true;

                return false;
            }
        }

        [JsonIgnore]
        public bool IsSurveyQuestion
        {
            get
            {
                // The question is unscored when MaxScore is null or 0. MaxScore 5 makes this
                // false.
                if (!MaxScore.HasValue || MaxScore == 0)
                    return true;

                return false;
            }
        }

        [JsonIgnore]
        public bool IsSingleChoice
        {
            get
            {
                // This and IsMultipleChoice together cover every HasMultipleOptions type except
                // RankingDropdown: 7 single-choice types and 3 multiple-choice types.
                if (Type == QuestionType.RadioButtonList || Type == QuestionType.DropDown || Type == QuestionType.DropDownWithOptions
                    || Type == QuestionType.RadioButtonListWithOptions || Type == QuestionType.RHSInternal || Type == QuestionType.RHSExternal 
                    || Type == QuestionType.RadioButtonListHorizontal)
                    return true;

                return false;
            }
        }

        [JsonIgnore]
        public bool IsMultipleChoice
        {
            get
            {
                if (Type == QuestionType.CheckBoxList || Type == QuestionType.CheckBoxListWithOptions || Type == QuestionType.RHSProcess)
                    return true;

                return false;
            }
        }

        [JsonIgnore]
        public bool IsListWithOptions
        {
            get
            {
                // These three types give their last option extra text in Value, as IsValidated
                // checks.
                if (Type == QuestionType.RadioButtonListWithOptions || Type == QuestionType.CheckBoxListWithOptions || Type == QuestionType.DropDownWithOptions)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Not serialized, so it stays 0 unless set on the client. At 0, the minimum checks in
        /// ISTitle validation are skipped.
        /// </summary>
        [JsonIgnore]
        public int MinimumSelection { get; set; }
    }
}
