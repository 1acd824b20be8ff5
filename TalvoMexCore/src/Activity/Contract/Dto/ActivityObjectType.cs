namespace TalvoMex.Core.Activity.Contract.Dto
{
    /// <summary>
    /// Kind of object an activity log entry is about; the code names no value.
    /// </summary>
    public enum ActivityObjectType
    {
    }
}
