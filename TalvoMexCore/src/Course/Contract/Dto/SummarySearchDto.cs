/*
 * Search request that holds only the user id for the summary.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class SummarySearchDto
    {
        public int UserId { get; set; }
    }
}
