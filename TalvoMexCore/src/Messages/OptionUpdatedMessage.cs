/*
 * Message pairing a QuestionDto with an OptionDto; after passing the sender to BaseMessage, the
 * constructor stores both as given, and both properties stay settable afterwards.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Messages
{
    public class OptionUpdatedMessage:BaseMessage
    {
		#region Constructor
		public OptionUpdatedMessage(object sender, QuestionDto subQuestion,OptionDto selectedOption)
			:base(sender)
		{
            this.SubQuestion = subQuestion;
            this.SelectedOption = selectedOption;
		}

		#endregion

		#region Properties

		public QuestionDto SubQuestion { get; set; }

		public OptionDto SelectedOption { get; set; }

		#endregion

    }
}
