/*
 * Carries no data; the constructor only passes the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class StopAutoSyncMessage:BaseMessage
	{
		#region constructors
		public StopAutoSyncMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
