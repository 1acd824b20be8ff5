/*
 * Message whose TenantDto is a public field filled in after construction; until then it is null.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Tenant.Contract.Dto;

namespace TalvoMex.Core.Messages
{
	public class TenantSwitchedMessage:BaseMessage
	{
		public TenantDto Tenant;
		#region constructors
		public TenantSwitchedMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
