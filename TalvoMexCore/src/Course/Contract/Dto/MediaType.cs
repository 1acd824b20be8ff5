namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Format of a recording.
    /// </summary>
    public enum MediaType
    {
        Acc = 0
    }
}
