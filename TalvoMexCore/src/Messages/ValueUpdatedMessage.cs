/*
 * Message wrapping one ChangedValue in ValueChange; after forwarding the sender to BaseMessage,
 * the constructor stores the value exactly as passed.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Messages
{
    public class ValueUpdatedMessage:BaseMessage
    {
		#region Constructor
		public ValueUpdatedMessage(object sender, ChangedValue value)
			:base(sender)
		{
            ValueChange = value;
		}

		#endregion

		#region Properties

		public ChangedValue ValueChange { get; set; }
		#endregion

    }
}
