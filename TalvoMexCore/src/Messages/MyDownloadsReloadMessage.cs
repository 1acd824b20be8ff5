/*
 * Holds no data; the constructor hands the sender to BaseMessage and does nothing else.
 */
using Calnetro.Core.Messages;

namespace TalvoMex.Core.Messages
{
	public class MyDownloadsReloadMessage:BaseMessage
	{
		#region constructors
		public MyDownloadsReloadMessage(object sender)
			:base(sender)
		{

		}
		#endregion
	}
}
