/*
 * Holds nothing beyond the sender, which the constructor gives to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class NextPageMessage:BaseMessage
	{
		#region constructors
		public NextPageMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
