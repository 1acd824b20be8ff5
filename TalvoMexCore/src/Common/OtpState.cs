namespace TalvoMex.Core.Common
{
    /// <summary>
    /// What a one-time code is asked for; numbered as the ForgotPasswordCase each starts
    /// (ForgotPinForgotPass, ForgotPass).
    /// </summary>
    public enum OtpState
    {
        ForgotPin = 2,
        ForgotPassword = 1
    }
}
