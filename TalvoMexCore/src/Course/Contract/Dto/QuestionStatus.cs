namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Status of a question (QuestionDto.Status); the code names no value.
    /// </summary>
    public enum QuestionStatus
    {
    }
}
