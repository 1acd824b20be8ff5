/*
 * Carries no data beyond the sender, which the constructor forwards to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
    public class CommentPostMessage:BaseMessage
    {
        #region constructors
        public CommentPostMessage(object sender)
            :base(sender)
        {

        }
        #endregion
    }
}
