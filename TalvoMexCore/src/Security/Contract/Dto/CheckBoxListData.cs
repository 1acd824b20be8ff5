/*
 * Plain data for one checkbox entry: its display text, value and checked state.
 */
namespace TalvoMex.Core.Security.Contract.Dto
{
    public class CheckBoxListData
    {
        public string Text { get; set; }

        public bool Selected { get; set; }

        public string Value { get; set; }
    }
}
