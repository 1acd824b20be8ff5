/*
 * Plain data object pairing a date with a flag for whether synchronization finished.
 */
using System;

namespace TalvoMex.Core.Cache.Contract.Dto
{
    public class SynchronizationInfoDto
    {
        public SynchronizationInfoDto()
        {
        }

        public DateTime Date
        {
            get;
            set;
        }

        public bool IsCompleted
        {
            get;
            set;
        }
    }
}
