namespace TalvoMex.Core.Activity.Contract.Dto
{
    /// <summary>
    /// Client that wrote an activity log entry; the code names no value.
    /// </summary>
    public enum ClientType
    {
    }
}
