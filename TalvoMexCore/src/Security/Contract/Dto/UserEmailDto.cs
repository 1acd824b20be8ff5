/*
 * Links an email address to a user's Guid under its own integer id.
 */
using System;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class UserEmailDto
    {
        public int Id { get; set; }
        public Guid UserId { get; set; }
        public string Email { get; set; }
    }
}
