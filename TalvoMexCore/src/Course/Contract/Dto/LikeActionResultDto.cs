/*
 * Extends ActionResultDto with HasLiked, reporting the like state after the action.
 */
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class LikeActionResultDto : ActionResultDto
    {
        public bool HasLiked { get; set; }
    }
}
