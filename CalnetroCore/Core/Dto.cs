/*
 * Result wrappers carrying an IsValid flag and an Id2 number, with Data in the typed variant, plus
 * base search DTOs.
 */
namespace Calnetro.Core.Core.Dto
{
    public class ActionResultDto
    {
        public bool IsValid { get; set; }
        public int Id2 { get; set; }
    }

    public class ActionResultDto<T> : ActionResultDto
    {
        public T Data { get; set; }
    }
}

namespace Calnetro.Core.CommonBusiness.Dto
{
    public class BaseSearchDto
    {
    }

    public class BaseSearchResultDto
    {
        public bool IsFilterActive { get; set; }
    }
}
