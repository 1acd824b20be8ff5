namespace TalvoMex.Core.Common
{
    /// <summary>
    /// State of the user's password or PIN.
    /// </summary>
    public enum PasswordState
    {
        NeedsAttention = 0
    }
}
