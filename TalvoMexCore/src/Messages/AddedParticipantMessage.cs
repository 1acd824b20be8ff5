/*
 * Message with no payload of its own; the constructor only forwards the sender to BaseMessage.
 */
using TalvoMex.Core.Security.Contract.Dto;
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
    public class AddedParticipantMessage:BaseMessage
    {
        #region constructors
        public AddedParticipantMessage(object sender)
            :base(sender)
        {

        }
        #endregion


    }
}
