/*
 * Collects synchronization messages, each a severity byte plus text. A new result starts with an
 * empty, non-null list for callers to add to.
 */
using System;
using System.Collections.Generic;


namespace TalvoMex.Core.Cache.Contract.Dto
{
    public class SynchronizationResultDto
    {
        public SynchronizationResultDto()
        {
            Messages = new List<SynchronizationMessageDto>();
        }

        public IList<SynchronizationMessageDto> Messages
        {
            get;
            set;
        }
    }

    public class SynchronizationMessageDto
    {
        /// <summary>
        /// Severity codes for Type; nothing here limits Type to these two values.
        /// </summary>
        public static readonly byte Error = 2;
        public static readonly byte Warn = 1;

        public SynchronizationMessageDto()
        {
        }

        public byte Type { get; set; }

        public string Text { get; set; }
    }
}
