/*
 * Role data: RoleDto identifies a role by an integer id and integer tenant id, and ToString
 * returns its Name so a role shows as its name; RoleLevelDto places a Guid-identified role under a
 * ParentId at a numeric Level.
 */
using System;
using TalvoMex.Core.Tenant.Contract.Dto;
using Calnetro.Core.CommonBusiness.Dto;
namespace TalvoMex.Core.Security.Contract.Dto
{
    public class RoleDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public RoleStatus Status { get; set; }

        public int TenantId { get; set; }

        public bool IsSelected { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class RoleLevelDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid ParentId { get; set; }

        public int Level { get; set; }
    }
}
