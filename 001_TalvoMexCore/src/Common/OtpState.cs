namespace TalvoMex.Core.Common
{
    /// <summary>
    /// What a one-time code is asked for.
    /// </summary>
    public enum OtpState
    {
        ForgotPin = 0,
        ForgotPassword = 1
    }
}
