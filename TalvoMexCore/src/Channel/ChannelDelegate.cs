/*
 * Fetches and changes channel and tenant settings through the server when the network check
 * passes, and hands the same operation to a local handler when it does not. Each public method
 * awaits GetNetworkStatus(true) once and takes exactly one path. The remote helpers POST their
 * argument as JSON to an endpoint named "Channel." plus the operation. They return the
 * deserialized Data on HTTP 200 and otherwise throw JsonClientException with the response text and
 * status code. The check runs on every call, so if connectivity changes between two calls, those
 * calls can be served from different sources.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalvoMex.Core.Channel.Contract;
using TalvoMex.Core.Tenant.Contract.Dto;
using TalvoMex.Core.Channel.Contract.Dto;
using Calnetro.Core.Core.Dto;
using Calnetro.Core.Network;

namespace TalvoMex.Core.Channel
{
    public partial class ChannelDelegate : Calnetro.Core.Core.BaseDelegate, IChannelDelegate
    {
        /// <summary>
        /// Returns one response holding both the user's channels and all channels, so a screen that
        /// lists both needs only one call; the search argument goes unchanged to whichever path is
        /// chosen.
        /// </summary>
        public async Task<ActionResultDto<ChannelCompleteDto>> GetChannelsList(TenantSearchDto search)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyGetChannelsList(search);
            }
            else
            {
                return await DoLocallyGetChannelsList(search);
            }
        }

        async Task<ActionResultDto<ChannelCompleteDto>> DoRemotelyGetChannelsList(TenantSearchDto search)
        {
            // Any status other than 200, including other 2xx codes such as 204, skips the return
            // and reaches the throw below, so callers must catch JsonClientException rather than
            // test a failure flag on the result.
            var result = await JsonClient.RequestAsync<ActionResultDto<ChannelCompleteDto>>(search, "Channel.GetChannelsList", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Same routing as GetChannelsList, but yields only a list of TenantDto, the same type as
        /// ChannelCompleteDto.UserChannels.
        /// </summary>
        public async Task<ActionResultDto<List<TenantDto>>> GetUserChannels(TenantSearchDto search)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyGetUserChannels(search);
            }
            else
            {
                return await DoLocallyGetUserChannels(search);
            }
        }

        async Task<ActionResultDto<List<TenantDto>>> DoRemotelyGetUserChannels(TenantSearchDto search)
        {
            var result = await JsonClient.RequestAsync<ActionResultDto<List<TenantDto>>>(search, "Channel.GetUserChannels", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Differs from GetUserChannels only in the endpoint name; both send the same
        /// TenantSearchDto and return the same wrapped list type.
        /// </summary>
        public async Task<ActionResultDto<List<TenantDto>>> GetAllChannels(TenantSearchDto search)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyGetAllChannels(search);
            }
            else
            {
                return await DoLocallyGetAllChannels(search);
            }
        }

        async Task<ActionResultDto<List<TenantDto>>> DoRemotelyGetAllChannels(TenantSearchDto search)
        {
            var result = await JsonClient.RequestAsync<ActionResultDto<List<TenantDto>>>(search, "Channel.GetAllChannels", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Declared to return plain ActionResultDto, while the remote path deserializes the reply
        /// as ActionResultDto&lt;List&lt;TenantDto&gt;&gt;; that list reaches callers only through
        /// the base type, so they must cast to read it.
        /// </summary>
        public async Task<ActionResultDto> LeaveChannel(TenantSearchDto search)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyLeaveChannel(search);
            }
            else
            {
                return await DoLocallyLeaveChannel(search);
            }
        }

        async Task<ActionResultDto<List<TenantDto>>> DoRemotelyLeaveChannel(TenantSearchDto search)
        {
            var result = await JsonClient.RequestAsync<ActionResultDto<List<TenantDto>>>(search, "Channel.LeaveChannel", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Unlike LeaveChannel, takes a TenantDto rather than a search object and posts that tenant
        /// itself as the request body; the reply has no payload type beyond ActionResultDto.
        /// </summary>
        public async Task<ActionResultDto> JoinChannel(TenantDto tenant)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyJoinChannel(tenant);
            }
            else
            {
                return await DoLocallyJoinChannel(tenant);
            }
        }

        async Task<ActionResultDto> DoRemotelyJoinChannel(TenantDto tenant)
        {
            var result = await JsonClient.RequestAsync<ActionResultDto>(tenant, "Channel.JoinChannel", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        public async Task<TenantTypeResultDto> GetTenantTypes()
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyGetTenantTypes();
            }
            else
            {
                return await DoLocallyGetTenantTypes();
            }
        }

        async Task<TenantTypeResultDto> DoRemotelyGetTenantTypes()
        {
            // No request data is needed, so null is passed as the body, and the call still uses
            // POST like every other endpoint here.
            var result = await JsonClient.RequestAsync<TenantTypeResultDto>(null, "Channel.GetTenantTypes", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Returns a result DTO rather than the updated configuration itself, whereas
        /// GetTenantConfiguration returns TenantConfigurationDto unwrapped.
        /// </summary>
        public async Task<TenantConfigurationResultDto> UpdateTenantConfiguration(TenantConfigurationDto tc)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyUpdateTenantConfiguration(tc);
            }
            else
            {
                return await DoLocallyUpdateTenantConfiguration(tc);
            }
        }

        async Task<TenantConfigurationResultDto> DoRemotelyUpdateTenantConfiguration(TenantConfigurationDto tc)
        {
            var result = await JsonClient.RequestAsync<TenantConfigurationResultDto>(tc, "Channel.UpdateTenantConfiguration", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// Looks up features for the given tenant and returns them as TenantFeatureResultDto, while
        /// the matching update below takes a TenantConfigurationDto and returns only a plain
        /// ActionResultDto.
        /// </summary>
        public async Task<TenantFeatureResultDto> GetTenantFeatures(TenantDto tenant)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyGetTenantFeatures(tenant);
            }
            else
            {
                return await DoLocallyGetTenantFeatures(tenant);
            }
        }

        async Task<TenantFeatureResultDto> DoRemotelyGetTenantFeatures(TenantDto tenant)
        {
            var result = await JsonClient.RequestAsync<TenantFeatureResultDto>(tenant, "Channel.GetTenantFeatures", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// UpdateTenantConfiguration, UpdateTenantFeatures and UpdateUsers all send the same
        /// TenantConfigurationDto type; on this side the endpoint name is all that tells the three
        /// calls apart.
        /// </summary>
        public async Task<ActionResultDto> UpdateTenantFeatures(TenantConfigurationDto tc)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyUpdateTenantFeatures(tc);
            }
            else
            {
                return await DoLocallyUpdateTenantFeatures(tc);
            }
        }

        async Task<ActionResultDto> DoRemotelyUpdateTenantFeatures(TenantConfigurationDto tc)
        {
            var result = await JsonClient.RequestAsync<ActionResultDto>(tc, "Channel.UpdateTenantFeatures", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        public async Task<ActionResultDto> UpdateUsers(TenantConfigurationDto tc)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyUpdateUsers(tc);
            }
            else
            {
                return await DoLocallyUpdateUsers(tc);
            }
        }

        async Task<ActionResultDto> DoRemotelyUpdateUsers(TenantConfigurationDto tc)
        {
            var result = await JsonClient.RequestAsync<ActionResultDto>(tc, "Channel.UpdateUsers", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

        /// <summary>
        /// The only method here whose result is not wrapped in ActionResultDto or a result DTO, so
        /// a failed remote call shows up only as the thrown JsonClientException and never as a
        /// status on the returned object.
        /// </summary>
        public async Task<TenantConfigurationDto> GetTenantConfiguration(TenantDto tenant)
        {
            if (await GetNetworkStatus(true))
            {
                return await DoRemotelyGetTenantConfiguration(tenant);
            }
            else
            {
                return await DoLocallyGetTenantConfiguration(tenant);
            }
        }

        async Task<TenantConfigurationDto> DoRemotelyGetTenantConfiguration(TenantDto tenant)
        {
            var result = await JsonClient.RequestAsync<TenantConfigurationDto>(tenant, "Channel.GetTenantConfiguration", Method.Post, ContentType.Json);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }

            throw new JsonClientException(result.TextData, result.HttpStatusCode);
        }

    }
}
