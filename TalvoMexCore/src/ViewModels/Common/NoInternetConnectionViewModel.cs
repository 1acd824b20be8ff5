namespace TalvoMex.Core.ViewModels.Common
{
    /// <summary>
    /// The view model of the "no internet connection" screen; the screen reads nothing from it.
    /// </summary>
    public class NoInternetConnectionViewModel : BaseViewModel
    {
    }
}
