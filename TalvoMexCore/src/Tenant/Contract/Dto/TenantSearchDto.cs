/*
 * Request and result shapes for tenant searches. The request adds user, tenant, file and folder
 * Guids plus web-client and discovery flags to the base search, and the result lists TenantDto
 * rows.
 */
using System;
using Calnetro.Core.CommonBusiness.Dto;

namespace TalvoMex.Core.Tenant.Contract.Dto
{
	public class TenantSearchDto : BaseSearchDto
	{
		public Guid UserId { get; set; }

		public bool IsWebClient { get; set; }

		public Guid TenantId { get; set; }

		public Guid FileId { get; set; }

		public Guid FolderId { get; set; }

		public bool GetTenantsForDiscovery { get; set; }

		/// <summary>
		/// Sets GetTenantsForDiscovery to false, which is also a bool's default, so searches
		/// exclude discovery unless a caller opts in.
		/// </summary>
		public TenantSearchDto()
		{
			GetTenantsForDiscovery = false;
		}
	}

	public class TenantSearchResultDto : BaseSearchResultDto
	{
		public System.Collections.Generic.List<TenantDto> Tenants { get; set; }
	}
}
