namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// How the values of a question constraint are compared.
    /// </summary>
    public enum QuestionConstraintValueType
    {
        Integer = 0,
        Double = 1,
        String = 2
    }
}
