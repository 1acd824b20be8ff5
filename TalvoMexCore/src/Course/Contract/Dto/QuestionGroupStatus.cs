namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Status of a question group (QuestionGroupDto.Status); the code names no value.
    /// </summary>
    public enum QuestionGroupStatus
    {
    }
}
