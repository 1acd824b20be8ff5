/*
 * Permission data passed between layers: one permission with a selection flag, a result that holds
 * a permission list alongside nullable role, group, user and tenant ids, and a search object with
 * the same four nullable ids.
 */
using System;
using System.Collections.Generic;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class PermissionDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }
        public string ImageUrl { get; set; }
    }

    public class PermissionResultDto
    {
        /// <summary>
        /// Each id is nullable, so any mix of the four can be left unset.
        /// </summary>
        public Guid? RoleId { get; set; }

        public Guid? GroupId { get; set; }

        public Guid? UserId { get; set; }

        public Guid? TenantId { get; set; }

        public List<PermissionDto> Permissions { get; set; }
    }

    public class PermissionSerachDto
    {
        public Guid? RoleId { get; set; }

        public Guid? GroupId { get; set; }

        public Guid? UserId { get; set; }

        public Guid? TenantId { get; set; }
    }
}
