/*
 * Carries nothing but the sender, which goes straight to BaseMessage.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class FormSyncedMessage:BaseMessage
	{
		#region constructors
		public FormSyncedMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
