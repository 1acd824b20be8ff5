/*
 * Signal-only message whose constructor just passes the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class MyContentsReloadMessage:BaseMessage
	{
		#region constructors
		public MyContentsReloadMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
