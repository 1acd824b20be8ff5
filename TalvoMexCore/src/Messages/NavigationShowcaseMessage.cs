/*
 * Payload-free message; its constructor only forwards the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class NavigationShowcaseMessage:BaseMessage
	{
		#region constructors
		public NavigationShowcaseMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
