using System;

namespace TalvoMex.Core.CommonBusiness
{
    /// <summary>
    /// Confirmation dialogs shown by the platform project (TalvoMex.Droid.Utilities.DialogService).
    /// </summary>
    public interface IDialogService
    {
        void ShowConfirmationPrompt(string message, Action positiveAction, string title = "", string warning = "", string positive = "", string negative = "", string neutral = "", Action negativeAction = null);
    }
}
