/*
 * Holds one language entry with a Selected flag; ToString returns LangName, so a null LangName
 * yields a null string.
 */
namespace TalvoMex.Core.Home.Contract.Dto
{
	public class Language
	{

		#region Properties
		public int Id { get; set; }
		public string LangCode { get; set; }
		public string LangName { get; set; }

		public bool Selected { get; set; }
		#endregion

		#region Methods
		public override string ToString()
		{
			return this.LangName;
		}
		#endregion
	}
}
