/*
 * Extends BaseSearchDto with user filters. UserId, GroupId, RoleId and ParentId are nullable and
 * stay null when unused, while TenantId, FileId and FolderId are plain ints defaulting to zero and
 * IsSuperAdmin defaults to false.
 */
using System;
using Calnetro.Core.CommonBusiness.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;

namespace TalvoMex.Core.Security.Contract.Dto
{
	public class UserSearchDto:BaseSearchDto
	{
		#region properties

		public Nullable<int> UserId
		{
			get;
			set;
		}

		public int TenantId
		{
			get;
			set;
		}

		public Nullable<int> GroupId
		{
			get;
			set;
		}

		public Nullable<int> RoleId
		{
			get;
			set;
		}

		public int FileId 
		{
			get;
			set;
		}

		public int FolderId
		{
			get;
			set;
		}

		public bool IsSuperAdmin 
		{
			get;
			set;
		}

		public Nullable<int> ParentId
		{
			get;
			set;
		}

		public String EmailId {
			get;
			set;
		}

		public string UserName {
		    get;
		    set;
		}

		#endregion
	}
}
