/*
 * Search result adding Users, Groups, Roles and Parents lists, all null until assigned.
 */
using System.Collections.Generic;
using Calnetro.Core.CommonBusiness.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;

namespace TalvoMex.Core.Security.Contract.Dto
{
	public class UserSearchResultDto:BaseSearchResultDto
	{
		#region properties

		public List<UserDto> Users
		{
			get;
			set;
		}

		public List<GroupDto> Groups
		{
			get;
			set;
		}

		public List<RoleDto> Roles
		{
			get;
			set;
		}
		public List<UserDto> Parents {
			get;
			set;
		}

		/// <summary>
		/// The new modifier hides the inherited IsFilterActive, so code holding a
		/// BaseSearchResultDto reference reads the base member, not this one.
		/// </summary>
		public new bool IsFilterActive {
			get;
			set;
		}
	    
		#endregion
	}
}
