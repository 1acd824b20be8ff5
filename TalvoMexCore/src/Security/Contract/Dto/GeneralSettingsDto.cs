/*
 * Settings DTO with no members, so an instance carries no data.
 */
namespace TalvoMex.Core.Security.Contract.Dto
{
    public class GeneralSettingsDto
    {
    }
}
