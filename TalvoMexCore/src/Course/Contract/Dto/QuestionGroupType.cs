namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Kind of a question group. Groups that are not RHS score groups carry 0.
    /// </summary>
    public enum QuestionGroupType
    {
        RHSScore = 1
    }
}
