/*
 * Action result that also reports whether a new tenant was created.
 */
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Tenant.Contract.Dto
{
	public class TenantActionResultDto : ActionResultDto
	{
		public bool IsNewTenantCreated { get; set; }
	}
}
