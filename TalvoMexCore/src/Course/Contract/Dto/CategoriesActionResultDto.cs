/*
 * Action result that returns a list of categories to the caller.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class CategoriesActionResultDto : ActionResultDto
    {
        public List<CategoryDto> Categories { get; set; }
    }
}
