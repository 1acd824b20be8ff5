using Calnetro.Core.Core.Dto;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Security.Contract
{
    /// <summary>
    /// Users kept on the device, implemented by UserService.
    /// </summary>
    public interface IUserService
    {
        IKeyDataService KeyDataService { get; set; }

        ActionResultDto<UserDto> GetUser(UserSearchDto search);

        ActionResultDto SaveUser(UserDto user);
    }
}
