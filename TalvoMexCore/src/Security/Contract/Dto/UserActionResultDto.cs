/*
 * Action result that also returns a user and flags for email validity and a new user.
 */
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class UserActionResultDto: ActionResultDto
    {
        public UserDto User { get; set; }

        public bool IsValidEmail { get; set; }

        public bool IsNewUser { get; set; }
    }
}
