/*
 * Declares the asynchronous calls to the remote user service: sign-in, password, PIN and
 * one-time-code handling, and administration of users, groups, roles, tenants and permissions. It
 * also covers activity logs, notifications, the app version check and home-screen data. Each call
 * returns a Task to await, whose reply is either an ActionResultDto wrapper or a dedicated result
 * or list type. SecurityService is exposed read-only.
 */
namespace TalvoMex.Core.Security.Contract
{
    using TalvoMex.Core.Activity.Contract.Dto;
    using TalvoMex.Core.Course.Contract.Dto;
    using TalvoMex.Core.Notification.Contract.Dto;
    using TalvoMex.Core.Security.Contract.Dto;
    using TalvoMex.Core.Tenant.Contract.Dto;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Calnetro.Core.Core.Dto;

    /// <summary>
    /// The remote "User.*" service, implemented by SecurityDelegate.
    /// </summary>
    public interface ISecurityDelegate
    {
        ISecurityService SecurityService { get; }

        Task<LoginResultDto> Login(LoginDto user);

        /// <summary>
        /// Takes a bare email string rather than a DTO.
        /// </summary>
        Task<ActionResultDto> ForgotPassword(string email);

        Task<UserActionResultDto> Update(UserDto user);

        Task<UserActionResultDto> CreateNewUser(UserDto user);

        /// <summary>
        /// GetUserList and GetUsers(UserSearchDto) share parameter and result types, while the
        /// GetUsers(TenantDto) overload returns a plain list of UserDto instead.
        /// </summary>
        Task<UserSearchResultDto> GetUserList(UserSearchDto user);

        Task<TenantDropDown> TenantDropDown(TenantDto tenant);

        Task<GroupDropDown> GroupDropDown(GroupSearchDto search);

        Task<RoleDropDown> RoleDropDown(RoleSearchDto search);

        Task<GroupSearchResultDto> GetGroupList(GroupSearchDto group);

        Task<ActionResultDto> UpdateGroup(GroupDto group);

        Task<RoleSearchResultDto> GetRoleList(RoleSearchDto search);

        Task<ActionResultDto> UpdateRole(RoleDto role);

        Task<TenantSearchResultDto> GetTenantList(TenantSearchDto search);

        Task<ActionResultDto> UpdateTenant(TenantDto tenant);

        /// <summary>
        /// The search type is named PermissionSerachDto and must be spelled that way.
        /// </summary>
        Task<CheckBoxListPermission> PermissionCheckBoxList(PermissionSerachDto search);

        Task<List<RoleDto>> GetRoles(TenantDto tenant);

        Task<List<GroupDto>> GetGroups(TenantDto tenant);

        Task<List<UserDto>> GetUsers(TenantDto tenant);

        Task<UserSearchResultDto> GetUsers(UserSearchDto user);

        Task<ActionResultDto> UpdateRolePermission(PermissionResultDto rolePermissions);

        Task<ActionResultDto> GeneratePasswordCode(UserDto entry);

        Task<ActionResultDto<ActivityLogDto>> InsertActivityLog(ActivityLogSearchResultDto entry);

        /// <summary>
        /// GetActivityLogs and GetActivityLogsCount take the same search and return the same result
        /// type.
        /// </summary>
        Task<ActionResultDto<ActivityLogSearchResultDto>> GetActivityLogs(ActivityLogSearchDto logSearch);

        Task<ActionResultDto<ActivityLogSearchResultDto>> GetActivityLogsCount(ActivityLogSearchDto logSearch);

        Task<RoleSearchResultDto> GetUserRoles(RoleSearchDto search);

        Task<ActionResultDto<UserPermissionDto>> GetUserTenantPermissions(RoleSearchDto search);

        Task<NotificationActionResultDto> InsertNotifications(NotificationDto entry);

        Task<UserSearchResultDto> GetUsersForApproval(TenantDto tenant);

        /// <summary>
        /// The device info type is written fully qualified because its namespace is not among the
        /// usings above.
        /// </summary>
        Task<ActionResultDto<VersionDto>> CheckAppVersion(Calnetro.Core.CommonBusiness.Contract.Dto.AlneliaDeviceInfoDto device);

        Task<ActionResultDto<UserDto>> ValidatePhoneNo(UserSearchDto search);

        Task<ActionResultDto<UserDto>> UpdateUserStatus(UserDto user);

        Task<ActionResultDto<UserDto>> UpdatePassword(UserDto user);

        Task<ActionResultDto<UserDto>> UpdatePin(UserDto user);

        /// <summary>
        /// Sends a LoginDto and gets a LoginDto back inside the result.
        /// </summary>
        Task<ActionResultDto<LoginDto>> GenerateOtp(LoginDto login);

        Task<ActionResultDto> CreateLoginHistory(LoginDto login);

        Task<ActionResultDto<HomeDto>> GetHomeData(HomeSearchDto search);
    }
}
