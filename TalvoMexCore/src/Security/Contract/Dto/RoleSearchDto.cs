/*
 * Search criteria for roles, extending the shared base search object with a tenant id, a list of
 * tenants, a super-admin flag and user, file and folder ids.
 */
using System;
using System.Collections.Generic;
using TalvoMex.Core.Tenant.Contract.Dto;
using Calnetro.Core.CommonBusiness.Dto;
using Calnetro.Core.CommonBusiness.Contract.Dto;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class RoleSearchDto : BaseSearchDto
    {
        public int TenantId { get;set;}
        public List<TenantDto> Tenants { get; set; }
        public bool IsSuperAdmin { get; set; }

        public int UserId { get; set; } 
        public int FileId { get; set; }

        public Guid FolderId { get; set; }
    }

   
}
