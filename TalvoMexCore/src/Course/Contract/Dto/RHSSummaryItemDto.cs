/*
 * One summary row: a group name with two score texts and a row type.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class RHSSummaryItemDto
    {
        public string GroupName { get; set; }

        public string ScoreText1 { get; set; }

        public string ScoreText2 { get; set; }

        public RHSSummaryItemType Type { get; set; }
    }
}
