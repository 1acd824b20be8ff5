namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// How a question constraint compares the answer with its value.
    /// </summary>
    public enum QuestionConstraintOperator
    {
        EqualTo = 0,
        GreaterThan = 1,
        GreaterThanEqualTo = 2,
        LessThan = 3,
        LessThanEqualTo = 4,
        IsEmpty = 5,
        IsNotEmpty = 6,
        Contains = 7,
        StartsWith = 8,
        EndsWith = 9
    }
}
