/*
 * Message that carries a UserDto; the constructor passes the sender to BaseMessage and stores the
 * user, which stays settable afterwards.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Messages
{
	public class AddChannelUserMessage: BaseMessage
	{
		#region constructors
		public AddChannelUserMessage(object sender,UserDto user)
			: base (sender)
		{
			User = user;
		}
		#endregion


		#region properties
		public UserDto User {
			get; 
			set;
		}
		#endregion
	}
}
