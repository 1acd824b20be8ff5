/*
 * Links one question to an assessment entry with the value given, its result and a selection flag.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class QuestionEntryDto
    {
        public int Id { get; set; }

        public AssessmentEntryDto AssessmentEntry { get; set; }

        public QuestionDto Question { get; set; }

        public string Value { get; set; }

        public QuestionResult Result { get; set; }

        public bool IsSelected { get; set; }
    }
}
