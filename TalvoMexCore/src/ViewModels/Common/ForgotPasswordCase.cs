namespace TalvoMex.Core.ViewModels.Common
{
    /// <summary>
    /// Which forgotten-password flow a screen is in, passed as an int; any other value (0 when not
    /// given, or the frame number 3 or 4 Settings sends) is a signed-in user changing the password.
    /// </summary>
    public enum ForgotPasswordCase
    {
        ForgotPass = 1,
        ForgotPinForgotPass = 2
    }
}
