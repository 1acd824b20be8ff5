/*
 * Renders each option as a row showing only its OptionText in the custom regular font, both in the
 * closed spinner and in its open list.
 */
using TalvoMex.Core.Course.Contract.Dto;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using Calnetro.Core.Core;
using View = Android.Views.View;

namespace TalvoMex.Droid.Controls
{
    class DropDownControlAdapter : ArrayAdapter<OptionDto>
    {
        public DropDownControlAdapter(Context context, int resource, int textViewResourceId, OptionDto[] objects) : base(context, resource, textViewResourceId, objects)
        {

        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }

        /// <summary>
        /// Inflates a fresh CustomSpinnerItem row on each call without reusing convertView. It
        /// hides the hint text so only the selection text shows, so a blank placeholder option
        /// renders as an empty row.
        /// </summary>
        public View GetCustomView(int position, View convertView, ViewGroup parent)
        {
            View customView = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.CustomSpinnerItem, null);
            TextView txtHint = customView.FindViewById<TextView>(Resource.Id.txtSpnHint);
            TextView txtSelection = customView.FindViewById<TextView>(Resource.Id.txtSpnSelection);

            txtHint.Visibility = ViewStates.Gone;

            txtSelection.Text = GetItem(position).OptionText;

            txtSelection.Typeface = Helper.GetCustomRegularFont();

            return customView;
        }
    }
}
