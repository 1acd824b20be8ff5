/*
 * Request parameters for a home search: tenant, user and calling device details.
 */
using Calnetro.Core.CommonBusiness.Contract.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class HomeSearchDto
    {
        public int TenantId { get; set; }
        public int UserId { get; set; }
        public AlneliaDeviceInfoDto DeviceInfo { get; set; }
    }
}
