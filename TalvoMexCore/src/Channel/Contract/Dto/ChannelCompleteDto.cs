/*
 * Pairs the user's channels with the full channel list, as returned together by the
 * Channel.GetChannelsList call.
 */
using TalvoMex.Core.Tenant.Contract.Dto;
using System.Collections.Generic;

namespace TalvoMex.Core.Channel.Contract.Dto
{
    public class ChannelCompleteDto
    {
        public List<TenantDto> UserChannels { get; set; }
        public List<TenantDto> AllChannels { get; set; }
    }
}
