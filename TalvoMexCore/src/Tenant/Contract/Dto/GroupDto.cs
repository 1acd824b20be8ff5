/*
 * Request and result shapes for group searches. The request adds tenant, user, file and folder
 * Guids and a super-admin flag to the base search fields. The result carries GroupDto rows, whose
 * ids and tenant ids are ints while the request's ids are Guids.
 */
using System;
using System.Collections.Generic;
using Calnetro.Core.CommonBusiness.Dto;
namespace TalvoMex.Core.Tenant.Contract.Dto
{
	public class GroupSearchDto : BaseSearchDto
	{
		public Guid TenantId { get; set; }

		public List<TenantDto> Tenants { get; set; }

		public bool IsSuperAdmin { get; set; }

		public Guid UserId { get; set; }

		public Guid FileId { get; set; }

		public Guid FolderId { get; set; }
	}

	public class GroupSearchResultDto : BaseSearchResultDto
	{
		public List<GroupDto> Groups { get; set; }
	}

	public class GroupDto
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public GroupStatus Status { get; set; }

		public int TenantId { get; set; }

		public bool IsSelected { get; set; }
	}
}
