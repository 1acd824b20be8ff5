/*
 * Payload-free message whose constructor just hands the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class SynchronizationMessage:BaseMessage
	{
		public SynchronizationMessage(object sender)
			:base(sender)
		{

		}
	}
}
