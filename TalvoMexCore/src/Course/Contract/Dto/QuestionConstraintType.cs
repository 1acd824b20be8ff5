namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// What a question constraint decides.
    /// </summary>
    public enum QuestionConstraintType
    {
        Visibility = 0,
        Mandatory = 1
    }
}
