namespace TalvoMex.Core
{
    /// <summary>
    /// Outcome of a login or version check. Only OK authorizes a login, so a reply that carries
    /// no status (0) does not.
    /// </summary>
    public enum ResultStatus
    {
        OK = 1
    }
}
