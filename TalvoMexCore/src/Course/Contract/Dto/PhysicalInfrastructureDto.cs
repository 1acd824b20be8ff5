/*
 * Plain number, area and comment record for a physical infrastructure entry.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class PhysicalInfrastructureDto
    {
        public string Number { get; set; }
        public string Area { get; set; }
        public string Comment { get; set; }
    }
}
