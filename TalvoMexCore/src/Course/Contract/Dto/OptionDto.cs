/*
 * One selectable option of a question, with selection and answer flags, score and ordering.
 * SubQuestionOptionMappingDto links an option to the sub-questions it brings into play, and
 * QuestionDto.IsValidated uses those links for ISTitle questions.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class OptionDto
    {
        public int Id { get; set; }

        public string OptionText { get; set; }
        public bool IsSelected { get; set; }
        public bool IsAnswer { get; set; }

        public int QuestionId { get; set; }
        public int? Sorder { get; set; }

        public double? Score { get; set; }
        /// <summary>
        /// SOrder is separate from Sorder. RankingDropdown validation reads SOrder as the rank the
        /// user gave this option.
        /// </summary>
        public int? SOrder { get; set; }

        public List<SubQuestionOptionMappingDto> OptionMappingDto { get; set; }

        public override string ToString()
        {
            return OptionText;
        }

        public int? AuthorId { get; set; }
    }
    public class SubQuestionOptionMappingDto
    {
        public int Id { get; set; }
        public int OptionId { get; set; }
        public int QuestionId { get; set; }
        public int MinimumSelection { get; set; }
    }
}
