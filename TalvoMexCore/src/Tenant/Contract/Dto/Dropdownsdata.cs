/*
 * Plain data holders for dropdown lists: each item pairs display text with a Guid value, a
 * selection flag and an int permission, and four wrapper classes each hold a list of such items,
 * one each for tenants, groups, roles and users.
 */
using System;
using System.Collections.Generic;
using Calnetro.Core.CommonBusiness.Dto;
using TalvoMex.Core.Forms.Contract.Dto;

namespace TalvoMex.Core.Tenant.Contract.Dto
{
	public class DropDownData
	{
		public String DataTextField { get; set; }
		public Guid DataValueField { get; set; }
		public bool IsSelected { get; set; }
		public int Permission { get; set; }
	}
	public class TenantDropDown
	{
		public List<DropDownData> TenantDd { get; set; }
	}
	public class GroupDropDown
	{
		public List<DropDownData> GroupDd { get; set; }
	}
	public class RoleDropDown
	{
		public List<DropDownData> RoleDd { get; set; }
	}
	public class UserDropDown
	{
		public List<DropDownData> UserDd { get; set; }
	}
}
