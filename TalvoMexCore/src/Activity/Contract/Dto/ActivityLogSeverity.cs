namespace TalvoMex.Core.Activity.Contract.Dto
{
    /// <summary>
    /// Severity of an activity log entry; the code names no value.
    /// </summary>
    public enum ActivityLogSeverity
    {
    }
}
