/*
 * A rule on a question. It may depend on another question or option, and it compares against a
 * Value read as ValueType using an optional Operator.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class QuestionConstraintDto
    {
        public int Id { get; set; }

        public QuestionConstraintType Type { get; set; }

        public int QuestionId { get; set; }
        public int? DependentOnQuestionId { get; set; }
        public int? DependentOnOptionId { get; set; }
        public QuestionConstraintOperator? Operator { get; set; }
        public QuestionConstraintValueType? ValueType { get; set; }
        public string Value { get; set; }
    }
}
