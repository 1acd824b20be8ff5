namespace TalvoMex.Core.ViewModels.Common
{
    /// <summary>
    /// Which forgotten-password flow a screen is in, passed as an int; 0 (not given, e.g. from
    /// Settings) is a signed-in user changing the password.
    /// </summary>
    public enum ForgotPasswordCase
    {
        ForgotPass = 1,
        ForgotPinForgotPass = 2
    }
}
