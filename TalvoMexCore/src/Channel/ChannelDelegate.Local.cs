/*
 * The offline results of ChannelDelegate. Each method returns a Task that has already completed
 * with a new result and touches no storage or network. Results that have an IsValid flag carry
 * false, and list properties are set to empty lists rather than null. The id stays 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalvoMex.Core.Tenant.Contract.Dto;
using TalvoMex.Core.Channel.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Channel
{
    /// <summary>
    /// The offline half of ChannelDelegate. Nothing about channels is stored on the device, so
    /// offline every call gives an invalid result with empty lists and changes nothing.
    /// </summary>
    public partial class ChannelDelegate
    {
        Task<ActionResultDto<ChannelCompleteDto>> DoLocallyGetChannelsList(TenantSearchDto search)
        {
            // Both lists are present, so callers can bind or enumerate them without null checks
            // even though IsValid is false.
            return Task.FromResult(new ActionResultDto<ChannelCompleteDto>
            {
                IsValid = false,
                Data = new ChannelCompleteDto
                {
                    UserChannels = new List<TenantDto>(),
                    AllChannels = new List<TenantDto>()
                }
            });
        }

        /// <summary>
        /// The search argument is ignored; the result is the same for any input.
        /// </summary>
        Task<ActionResultDto<List<TenantDto>>> DoLocallyGetUserChannels(TenantSearchDto search)
        {
            return Task.FromResult(new ActionResultDto<List<TenantDto>> { IsValid = false, Data = new List<TenantDto>() });
        }

        Task<ActionResultDto<List<TenantDto>>> DoLocallyGetAllChannels(TenantSearchDto search)
        {
            return Task.FromResult(new ActionResultDto<List<TenantDto>> { IsValid = false, Data = new List<TenantDto>() });
        }

        /// <summary>
        /// No leave is recorded offline; IsValid false tells the caller nothing changed.
        /// </summary>
        Task<ActionResultDto> DoLocallyLeaveChannel(TenantSearchDto search)
        {
            return Task.FromResult(new ActionResultDto { IsValid = false });
        }

        Task<ActionResultDto> DoLocallyJoinChannel(TenantDto tenant)
        {
            return Task.FromResult(new ActionResultDto { IsValid = false });
        }

        Task<TenantTypeResultDto> DoLocallyGetTenantTypes()
        {
            // This result has no IsValid here, so an empty Organizations list is the only sign
            // that no types are available.
            return Task.FromResult(new TenantTypeResultDto { Organizations = new List<TenantTypeDto>() });
        }

        Task<TenantConfigurationResultDto> DoLocallyUpdateTenantConfiguration(TenantConfigurationDto tc)
        {
            return Task.FromResult(new TenantConfigurationResultDto { IsValid = false });
        }

        Task<TenantFeatureResultDto> DoLocallyGetTenantFeatures(TenantDto tenant)
        {
            // The empty Features list means the tenant shows no permissions offline.
            return Task.FromResult(new TenantFeatureResultDto { Features = new List<PermissionDto>() });
        }

        Task<ActionResultDto> DoLocallyUpdateTenantFeatures(TenantConfigurationDto tc)
        {
            return Task.FromResult(new ActionResultDto { IsValid = false });
        }

        Task<ActionResultDto> DoLocallyUpdateUsers(TenantConfigurationDto tc)
        {
            return Task.FromResult(new ActionResultDto { IsValid = false });
        }

        Task<TenantConfigurationDto> DoLocallyGetTenantConfiguration(TenantDto tenant)
        {
            // Returns the configuration DTO itself, flagged invalid, instead of a wrapper.
            return Task.FromResult(new TenantConfigurationDto { IsValid = false });
        }
    }
}
