/*
 * Message with a public ProfileUpdated field, not a property, which stays false until the sender
 * sets it.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Messages
{
	public class ProfileUpdateMessage: BaseMessage
	{
		#region constructors
		public ProfileUpdateMessage(object sender)
			: base (sender)
		{
		}
		public bool ProfileUpdated;
		#endregion
	}
}
