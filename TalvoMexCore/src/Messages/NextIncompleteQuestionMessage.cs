/*
 * Carries no data of its own; the constructor only passes the sender to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class NextIncompleteQuestionMessage:BaseMessage
	{
		#region constructors
		public NextIncompleteQuestionMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
