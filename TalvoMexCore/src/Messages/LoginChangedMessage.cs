/*
 * Reports a login change; LoggedIn and Status are set after construction, because the constructor
 * takes only the sender, and an unset LoggedIn reads false.
 */
using System;
using Calnetro.Core.Messages;
using Calnetro.Core.CommonBusiness.Dto;

namespace TalvoMex.Core.Messages
{
	public class LoginChangedMessage: BaseMessage
	{
		#region constructors
		public LoginChangedMessage(object sender)
			: base (sender)
		{
		}
		#endregion

		#region Properties

		public Boolean LoggedIn {
			get;
			set;
		}

		public ResultStatus Status {
			get;
			set;
		}

		#endregion
	}
}
