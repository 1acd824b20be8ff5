/*
 * Data shapes for setting up and showing tenants. TenantConfigurationDto bundles a tenant with its
 * owner and users, the chosen type next to the list of available types, the feature permissions
 * and an IsValid flag. The two result types return either a feature list or the outcome of a
 * configuration action, extended with the tenant's Guid and a user. TenantDto holds an image two
 * ways: as raw picture bytes with a file extension, and as an image URL.
 */
using System;
using System.Collections.Generic;
using Calnetro.Core.CommonBusiness.Dto;
using Calnetro.Core.Core.Dto;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Tenant.Contract.Dto
{
	public class TenantConfigurationDto
	{
		public TenantDto Tenant { get; set; }

		public UserDto Owner { get; set; }

		public List<UserDto> Users { get; set; }

		public TenantTypeDto TenantType { get; set; }

		public List<TenantTypeDto> TenantTypes { get; set; }

		public List<PermissionDto> TenantFeatures { get; set; }

		public bool IsValid { get; set; }
	}

	public class TenantFeatureResultDto
	{
		public List<PermissionDto> Features { get; set; }
	}

	public class TenantConfigurationResultDto : ActionResultDto
	{
		public Guid TenantId { get; set; }

		public UserDto User { get; set; }
	}

	/// <summary>
	/// An organisation as stored under SelectedTenantKey; TenantPermissions may be null, which
	/// IsZenroLiaTenant treats as false.
	/// </summary>
	public class TenantDto
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public TenantPermissionDto TenantPermissions { get; set; }

		public byte[] Picture { get; set; }

		public string Extension { get; set; }

		public string ImageUrl { get; set; }

		public DateTime CreatedDate { get; set; }

		public TenantStatus Status { get; set; }
	}
}
