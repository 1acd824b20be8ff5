/*
 * Returns one page of activity log entries together with a separate total count of log entries.
 */
using System.Collections.Generic;

namespace TalvoMex.Core.Activity.Contract.Dto
{
    public class ActivityLogSearchResultDto : Calnetro.Core.Core.Dto.ActionResultDto
    {
        public int ActivityTotalLogCount { get; set; }

        public List<ActivityLogDto> Activities { get; set; }

        public ActivityLogSearchResultDto()
        {
            // Activities starts as an empty list rather than null.
            Activities = new List<ActivityLogDto>();
        }
    }
}
