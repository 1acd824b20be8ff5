namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Status of a form or a form entry.
    /// </summary>
    public enum AssessmentStatus
    {
        Active = 0
    }
}
