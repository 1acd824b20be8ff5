namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Result of an answered question (QuestionEntryDto); the code names no value.
    /// </summary>
    public enum QuestionResult
    {
    }
}
