/*
 * Pairs a user with a flag that marks that user as invalid.
 */
using System;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class HomeDto
    {
        public Boolean IsInvalidUser { get; set; }

        public UserDto User { get; set; }

    }
}
