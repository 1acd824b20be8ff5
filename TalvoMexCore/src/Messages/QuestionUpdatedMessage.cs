/*
 * Message carrying one QuestionDto; the constructor forwards the sender to BaseMessage and stores
 * the question, which the setter can replace later.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Messages
{
    public class QuestionUpdatedMessage:BaseMessage
    {
		#region Constructor
		public QuestionUpdatedMessage(object sender, QuestionDto question)
			:base(sender)
		{
            this.Question = question;
		}

		#endregion

		#region Properties

		public QuestionDto Question { get; set; }


		#endregion

    }
}
