/*
 * Messages for the MvvmCross messenger. BackgroundActivityMessage tells subscribers whether work
 * is active and carries its text, a MessageType and an AndroidHUD mask.
 */
using AndroidHUD;
using MvvmCross.Plugins.Messenger;

namespace Calnetro.Core.Messages
{
    public class BaseMessage : MvxMessage
    {
        public BaseMessage(object sender) : base(sender)
        {
        }
    }

    public enum MessageType
    {
        Activity,
        Info,
        Success,
        Error,
        Alert,
        Toast
    }

    /// <summary>Starts (IsActive) or ends a piece of background work; the platform shows its busy state.</summary>
    public class BackgroundActivityMessage : BaseMessage
    {
        public BackgroundActivityMessage(object sender) : base(sender)
        {
        }

        public bool IsActive { get; set; }
        public string Message { get; set; }
        public MessageType MessageType { get; set; }
        /// <summary>
        /// Stays Black unless the sender sets another mask.
        /// </summary>
        public MaskType MaskType { get; set; } = MaskType.Black;
    }
}
