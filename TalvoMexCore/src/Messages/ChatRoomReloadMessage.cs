/*
 * Payload-free message; the constructor only hands the sender to the BaseMessage constructor.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Messages
{
    public class ChatRoomReloadMessage: BaseMessage
    {
		#region constructors
		public ChatRoomReloadMessage(object sender)
			: base (sender)
		{
		}
		#endregion
    }
}
