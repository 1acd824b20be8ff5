namespace TalvoMex.Core.ViewModels.Common
{
    /// <summary>
    /// The screen a view model was opened from, passed as an int; 0 means not given. Settings sends
    /// 2 (SettingsPage). The password screen reached after the one-time code is checked is tested
    /// under three names (ForgotPasswordOtpScreen is what VerifyOtpViewModel sends, VerifyOtpView and
    /// ForgotPassword are what ChangePasswordViewModel and ChangePasswordView test), so they share
    /// one number.
    /// </summary>
    public enum ComingFrom
    {
        ChangePasswordPage = 1,
        SettingsPage = 2,
        PinScreen = 3,
        ForgotPasswordOtpScreen = 4,
        VerifyOtpView = ForgotPasswordOtpScreen,
        ForgotPassword = ForgotPasswordOtpScreen
    }
}
