/*
 * Declares the asynchronous channel operations. Lookups take a TenantSearchDto, and joining takes
 * a TenantDto. Other calls read or update a tenant's types, configuration, features and users.
 * Most answers report success through an IsValid flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calnetro.Core.Core.Dto;
using TalvoMex.Core.Channel.Contract.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;

namespace TalvoMex.Core.Channel.Contract
{
    /// <summary>
    /// Channels (tenants) of the user, implemented by ChannelDelegate.
    /// </summary>
    public interface IChannelDelegate
    {
        /// <summary>
        /// Returns the user's channels and all channels together in one ChannelCompleteDto.
        /// </summary>
        Task<ActionResultDto<ChannelCompleteDto>> GetChannelsList(TenantSearchDto search);

        Task<ActionResultDto<List<TenantDto>>> GetUserChannels(TenantSearchDto search);

        Task<ActionResultDto<List<TenantDto>>> GetAllChannels(TenantSearchDto search);

        Task<ActionResultDto> LeaveChannel(TenantSearchDto search);

        /// <summary>
        /// Joining takes the tenant itself, while leaving takes a search DTO.
        /// </summary>
        Task<ActionResultDto> JoinChannel(TenantDto tenant);

        Task<TenantTypeResultDto> GetTenantTypes();

        Task<TenantConfigurationResultDto> UpdateTenantConfiguration(TenantConfigurationDto tc);

        Task<TenantFeatureResultDto> GetTenantFeatures(TenantDto tenant);

        Task<ActionResultDto> UpdateTenantFeatures(TenantConfigurationDto tc);

        Task<ActionResultDto> UpdateUsers(TenantConfigurationDto tc);

        Task<TenantConfigurationDto> GetTenantConfiguration(TenantDto tenant);
    }
}
