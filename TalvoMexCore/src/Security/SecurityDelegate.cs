/*
 * Client-side calls for the server's user, group, role, tenant, permission, activity-log and
 * notification operations. Every public method sends its argument as a JSON POST through the
 * JsonClient inherited from BaseDelegate, naming a "User.*" operation. It returns the deserialized
 * Data when the HTTP status is exactly 200 and otherwise throws JsonClientException with the
 * response text and status. The class keeps no state of its own. The two service properties
 * resolve a fresh lookup on each read, and no method depends on another having been called first.
 */
namespace TalvoMex.Core.Security
{
    using TalvoMex.Core.Activity.Contract.Dto;
    using TalvoMex.Core.Course.Contract.Dto;
    using TalvoMex.Core.Notification.Contract.Dto;
    using TalvoMex.Core.Security.Contract;
    using TalvoMex.Core.Security.Contract.Dto;
    using TalvoMex.Core.Tenant.Contract.Dto;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Calnetro.Core.Core;
    using Calnetro.Core.Core.Dto;
    using Calnetro.Core.Network;

    /// <summary>
    /// Transport, serialization and the base address all come from BaseDelegate's JsonClient, so
    /// this class only pairs each request DTO with an operation name and a response type.
    /// </summary>
    public class SecurityDelegate : BaseDelegate, ISecurityDelegate
    {
        /// <summary>
        /// Resolves through Resolver.CurrentResolver on every access rather than caching, unlike
        /// SecurityContextHelper.Context, so a re-registered ISecurityService is picked up on the
        /// next read.
        /// </summary>
        public ISecurityService SecurityService
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<ISecurityService>();
            }
        }

        /// <summary>
        /// Resolved on each read in the same way; the private accessor keeps the configuration
        /// service out of the public surface of the delegate.
        /// </summary>
        private Calnetro.Core.CommonBusiness.Contract.IMaintainConfigurationService ConfigurationService
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<Calnetro.Core.CommonBusiness.Contract.IMaintainConfigurationService>();
            }
        }

        /// <summary>
        /// Provides an asynchronous method to enable authentication of user
        /// </summary>
        public async Task<LoginResultDto> Login(LoginDto user)
        {
            // The whole LoginDto is serialized as the body. Nothing from the reply is stored here,
            // so callers must keep whatever the LoginResultDto carries.
            Result<LoginResultDto> result = await base.JsonClient.RequestAsync<LoginResultDto>(user, "User.Login", Method.POST, ContentType.JSON);
            // Only 200 counts as success; 201, 204 or any other code lands in the throw branch.
            // The same test appears in every method below, so a change of success code on the
            // server would break all of them.
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Accepts a bare string and wraps it, so callers need not build a UserDto just to request
        /// a reset.
        /// </summary>
        public async Task<ActionResultDto> ForgotPassword(string email)
        {
            // Only Email is set; every other UserDto member goes out at its default. A null email
            // is passed through unchanged rather than rejected here.
            UserDto user = new UserDto
            {
                Email = email
            };
            Result<ActionResultDto> result = await base.JsonClient.RequestAsync<ActionResultDto>(user, "User.ForgotPassword", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Update and CreateNewUser share request and response types and differ only in the
        /// operation name. Calling the wrong one reaches the other server operation without any
        /// compile-time error.
        /// </summary>
        public async Task<UserActionResultDto> Update(UserDto user)
        {
            Result<UserActionResultDto> result = await base.JsonClient.RequestAsync<UserActionResultDto>(user, "User.Update", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Sends the same UserDto shape as Update, so the server, not this method, decides how a
        /// new user differs from an existing one.
        /// </summary>
        public async Task<UserActionResultDto> CreateNewUser(UserDto user)
        {
            Result<UserActionResultDto> result = await base.JsonClient.RequestAsync<UserActionResultDto>(user, "User.CreateNewUser", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Posts to "User.GetUserList". The GetUsers(UserSearchDto) overload takes the same request
        /// type and returns the same result type but targets "User.GetUsers", so the two are not
        /// interchangeable.
        /// </summary>
        public async Task<UserSearchResultDto> GetUserList(UserSearchDto user)
        {
            Result<UserSearchResultDto> result = await base.JsonClient.RequestAsync<UserSearchResultDto>(user, "User.GetUserList", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The method has the same name as its return type. Inside the type arguments the name
        /// still binds to the TenantDropDown type, because C# looks up only types there. The
        /// operation name carries a "Data" suffix that the method name lacks.
        /// </summary>
        public async Task<TenantDropDown> TenantDropDown(TenantDto tenant)
        {
            Result<TenantDropDown> result = await base.JsonClient.RequestAsync<TenantDropDown>(tenant, "User.TenantDropDownData", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Takes the same GroupSearchDto as GetGroupList but targets "User.GroupDropDownData" and
        /// returns the drop-down shape instead of search results.
        /// </summary>
        public async Task<GroupDropDown> GroupDropDown(GroupSearchDto search)
        {
            Result<GroupDropDown> result = await base.JsonClient.RequestAsync<GroupDropDown>(search, "User.GroupDropDownData", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Mirrors GroupDropDown for roles: the RoleSearchDto goes to "User.RoleDropDownData" and
        /// RoleDropDown is returned.
        /// </summary>
        public async Task<RoleDropDown> RoleDropDown(RoleSearchDto search)
        {
            Result<RoleDropDown> result = await base.JsonClient.RequestAsync<RoleDropDown>(search, "User.RoleDropDownData", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Group search; the reply is the search-result wrapper rather than the bare
        /// List&lt;GroupDto&gt; that GetGroups returns.
        /// </summary>
        public async Task<GroupSearchResultDto> GetGroupList(GroupSearchDto group)
        {
            Result<GroupSearchResultDto> result = await base.JsonClient.RequestAsync<GroupSearchResultDto>(group, "User.GetGroupList", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Sends the GroupDto whole, so any member the caller leaves unset is serialized at its
        /// default value.
        /// </summary>
        public async Task<ActionResultDto> UpdateGroup(GroupDto group)
        {
            Result<ActionResultDto> result = await base.JsonClient.RequestAsync<ActionResultDto>(group, "User.UpdateGroup", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// GetUserRoles further down takes and returns exactly the same types but posts to
        /// "User.GetUserRoles"; only the operation name tells the two apart.
        /// </summary>
        public async Task<RoleSearchResultDto> GetRoleList(RoleSearchDto search)
        {
            Result<RoleSearchResultDto> result = await base.JsonClient.RequestAsync<RoleSearchResultDto>(search, "User.GetRoleList", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        public async Task<ActionResultDto> UpdateRole(RoleDto role)
        {
            Result<ActionResultDto> result = await base.JsonClient.RequestAsync<ActionResultDto>(role, "User.UpdateRole", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Tenant search. The TenantSearchDto is the body and TenantSearchResultDto the reply,
        /// parallel to the group and role search methods.
        /// </summary>
        public async Task<TenantSearchResultDto> GetTenantList(TenantSearchDto search)
        {
            Result<TenantSearchResultDto> result = await base.JsonClient.RequestAsync<TenantSearchResultDto>(search, "User.GetTenantList", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Sends the TenantDto whole to "User.UpdateTenant" and returns the server's
        /// ActionResultDto.
        /// </summary>
        public async Task<ActionResultDto> UpdateTenant(TenantDto tenant)
        {
            Result<ActionResultDto> result = await base.JsonClient.RequestAsync<ActionResultDto>(tenant, "User.UpdateTenant", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Posts to "User.GetPermissions", so a search for this method by operation name needs that
        /// string rather than the method name.
        /// </summary>
        public async Task<CheckBoxListPermission> PermissionCheckBoxList(PermissionSerachDto search)
        {
            Result<CheckBoxListPermission> result = await base.JsonClient.RequestAsync<CheckBoxListPermission>(search, "User.GetPermissions", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);

        }

        /// <summary>
        /// The reply is a bare List&lt;RoleDto&gt; with no ActionResultDto wrapper. The HTTP status
        /// is therefore the only failure signal, and a 200 with an empty list is returned as is.
        /// </summary>
        public async Task<List<RoleDto>> GetRoles(TenantDto tenant)
        {
            Result<List<RoleDto>> result = await base.JsonClient.RequestAsync<List<RoleDto>>(tenant, "User.GetRoles", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Same pattern as GetRoles: a TenantDto in and a bare List&lt;GroupDto&gt; out, with no
        /// wrapper.
        /// </summary>
        public async Task<List<GroupDto>> GetGroups(TenantDto tenant)
        {
            Result<List<GroupDto>> result = await base.JsonClient.RequestAsync<List<GroupDto>>(tenant, "User.GetGroups", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Shares the "User.GetUsers" operation with the UserSearchDto overload but deserializes
        /// the reply as a List&lt;UserDto&gt;. Which shape is expected depends on the overload
        /// chosen by the argument's compile-time type.
        /// </summary>
        public async Task<List<UserDto>> GetUsers(TenantDto tenant)
        {
            Result<List<UserDto>> result = await base.JsonClient.RequestAsync<List<UserDto>>(tenant, "User.GetUsers", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Overload of GetUsers. Passing a UserSearchDto selects this version, which reads the
        /// reply from the same operation as UserSearchResultDto.
        /// </summary>
        public async Task<UserSearchResultDto> GetUsers(UserSearchDto user)
        {
            Result<UserSearchResultDto> result = await base.JsonClient.RequestAsync<UserSearchResultDto>(user, "User.GetUsers", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The request body is a PermissionResultDto, a result-shaped type rather than a search
        /// DTO, posted to "User.UpdateRolePermission".
        /// </summary>
        public async Task<ActionResultDto> UpdateRolePermission(PermissionResultDto rolePermissions)
        {
            Result<ActionResultDto> result = await base.JsonClient.RequestAsync<ActionResultDto>(rolePermissions, "User.UpdateRolePermission", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Sends the whole UserDto. The reply reports the outcome through ActionResultDto only,
        /// with no typed payload.
        /// </summary>
        public async Task<ActionResultDto> GeneratePasswordCode(UserDto entry)
        {
            Result<ActionResultDto> result = await base.JsonClient.RequestAsync<ActionResultDto>(entry, "User.GeneratePasswordCode", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The request is an ActivityLogSearchResultDto, not an ActivityLogDto. The reply wraps a
        /// single ActivityLogDto in ActionResultDto.
        /// </summary>
        public async Task<ActionResultDto<ActivityLogDto>> InsertActivityLog(ActivityLogSearchResultDto entry)
        {
            Result<ActionResultDto<ActivityLogDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<ActivityLogDto>>(entry, "User.InsertActivityLog", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// GetActivityLogsCount takes the same request and response types and differs only by
        /// operation name, so both hand back an ActivityLogSearchResultDto wrapper.
        /// </summary>
        public async Task<ActionResultDto<ActivityLogSearchResultDto>> GetActivityLogs(ActivityLogSearchDto logSearch)
        {
            Result<ActionResultDto<ActivityLogSearchResultDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<ActivityLogSearchResultDto>>(logSearch, "User.GetActivityLogs", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }


        /// <summary>
        /// Posts to "User.GetActivityLogsCount" with the same search DTO as GetActivityLogs and
        /// expects the same wrapped result type.
        /// </summary>
        public async Task<ActionResultDto<ActivityLogSearchResultDto>> GetActivityLogsCount(ActivityLogSearchDto logSearch)
        {
            Result<ActionResultDto<ActivityLogSearchResultDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<ActivityLogSearchResultDto>>(logSearch, "User.GetActivityLogsCount", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Same request and response types as GetRoleList but a separate server operation,
        /// "User.GetUserRoles".
        /// </summary>
        public async Task<RoleSearchResultDto> GetUserRoles(RoleSearchDto search)
        {
            Result<RoleSearchResultDto> result = await base.JsonClient.RequestAsync<RoleSearchResultDto>(search, "User.GetUserRoles", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The permissions come back wrapped in ActionResultDto, so application-level failure is
        /// reported in that wrapper.
        /// </summary>
        public async Task<ActionResultDto<UserPermissionDto>> GetUserTenantPermissions(RoleSearchDto search)
        {
            // The RoleSearchDto serves here as the request for "User.GetUserTenantPermissions". A
            // 200 is returned without inspecting the wrapper.
            Result<ActionResultDto<UserPermissionDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<UserPermissionDto>>(search, "User.GetUserTenantPermissions", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The reply type is NotificationActionResultDto rather than the shared ActionResultDto
        /// used by most other update calls.
        /// </summary>
        public async Task<NotificationActionResultDto> InsertNotifications(NotificationDto entry)
        {
            Result<NotificationActionResultDto> result = await base.JsonClient.RequestAsync<NotificationActionResultDto>(entry, "User.InsertNotifications", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Takes a TenantDto like GetUsers(TenantDto) but expects UserSearchResultDto rather than a
        /// bare list.
        /// </summary>
        public async Task<UserSearchResultDto> GetUsersForApproval(TenantDto tenant)
        {
            Result<UserSearchResultDto> result = await base.JsonClient.RequestAsync<UserSearchResultDto>(tenant, "User.GetUsersForApproval", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The device DTO comes from the Calnetro CommonBusiness contract and is written fully
        /// qualified, so that namespace need not be imported here.
        /// </summary>
        public async Task<ActionResultDto<VersionDto>> CheckAppVersion(Calnetro.Core.CommonBusiness.Contract.Dto.AlneliaDeviceInfoDto device)
        {
            Result<ActionResultDto<VersionDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<VersionDto>>(device, "User.CheckAppVersion", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// A 200 reply is returned whatever the ActionResultDto&lt;UserDto&gt; reports. Callers
        /// must read the wrapper to learn whether validation succeeded.
        /// </summary>
        public async Task<ActionResultDto<UserDto>> ValidatePhoneNo(UserSearchDto search)
        {
            Result<ActionResultDto<UserDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<UserDto>>(search, "User.ValidatePhoneNo", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }


        /// <summary>
        /// UpdateUserStatus, UpdatePassword and UpdatePin all send a whole UserDto and expect
        /// ActionResultDto&lt;UserDto&gt;; only the operation name differs.
        /// </summary>
        public async Task<ActionResultDto<UserDto>> UpdateUserStatus(UserDto user)
        {
            Result<ActionResultDto<UserDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<UserDto>>(user, "User.UpdateUserStatus", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The same UserDto body posted to "User.UpdatePassword"; the caller chooses which members
        /// to fill.
        /// </summary>
        public async Task<ActionResultDto<UserDto>> UpdatePassword(UserDto user)
        {
            Result<ActionResultDto<UserDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<UserDto>>(user, "User.UpdatePassword", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }



        /// <summary>
        /// The same UserDto body posted to "User.UpdatePin", returning the same wrapped user type.
        /// </summary>
        public async Task<ActionResultDto<UserDto>> UpdatePin(UserDto user)
        {
            Result<ActionResultDto<UserDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<UserDto>>(user, "User.UpdatePin", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }



        /// <summary>
        /// The LoginDto goes out as the body, and the reply wraps a LoginDto as well, so the
        /// server's copy comes back to the caller.
        /// </summary>
        public async Task<ActionResultDto<LoginDto>> GenerateOtp(LoginDto login)
        {
            Result<ActionResultDto<LoginDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<LoginDto>>(login, "User.GenerateOtp", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        public async Task<ActionResultDto> CreateLoginHistory(LoginDto login)
        {
            // The reply is read as ActionResultDto<LoginDto> but the declared return type is the
            // non-generic ActionResultDto. This compiles only because the generic wrapper converts
            // to it, so callers get the non-generic type.
            Result<ActionResultDto<LoginDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<LoginDto>>(login, "User.CreateLoginHistory", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Posts the HomeSearchDto to "User.GetHomeData" and returns the HomeDto wrapped in
        /// ActionResultDto.
        /// </summary>
        public async Task<ActionResultDto<HomeDto>> GetHomeData(HomeSearchDto search)
        {
            Result<ActionResultDto<HomeDto>> result = await base.JsonClient.RequestAsync<ActionResultDto<HomeDto>>(search, "User.GetHomeData", Method.POST, ContentType.JSON);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                return result.Data;
            else
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }
    }
}
