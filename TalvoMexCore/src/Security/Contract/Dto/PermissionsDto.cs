/*
 * Permission data in two shapes: a list of checkbox entries for a selectable permission list, and
 * a fixed set of named boolean flags. Each flag stays false until it is set, so a new
 * TenantPermissionDto grants nothing.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class CheckBoxListPermission
    {
        public List<CheckBoxListData> PermissionCheckBoxList { get; set; }
    }

    public class TenantPermissionDto
    {
        public bool CommunityModulePermission { get; set; }
        public bool P2PModulePermission { get; set; }      
        public bool DamPermission { get; set; }
        public bool ModuleSubscriptionPermission { get; set; }
        public bool DisplayBannersPermission { get; set; }
        public bool ViewActivityLogPermission { get; set; }
        public bool ManageLearningPlanPermission { get; set; }
        public bool LorrarixCourseRestrictionsPermission { get; set; }
        public bool DashboardPermission { get; set; }
        public bool ManageNotifications { get; set; }
        public bool VideoCallPermission { get; set; }
    }
}
