/*
 * Search result that adds the list of matching roles to the shared base result.
 */
using System.Collections.Generic;
using Calnetro.Core.CommonBusiness.Contract.Dto;
using Calnetro.Core.CommonBusiness.Dto;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class RoleSearchResultDto : BaseSearchResultDto
    {
        public List<RoleDto> Roles { get; set; }
    }
}
