/*
 * Message whose only data is IsPrivate, set after construction because the constructor takes just
 * the sender; left unset it reads false.
 */
using Calnetro.Core.Messages;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Messages
{
	public class ReloadHomeMessage: BaseMessage
	{
		#region constructors
		public ReloadHomeMessage(object sender)
			: base (sender)
		{
		}
		#endregion


		#region properties
        public bool IsPrivate {
            get;
            set;
        }
		#endregion
	}
}
