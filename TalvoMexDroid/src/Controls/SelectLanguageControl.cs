/*
 * Builds a vertical list of tappable language names from the view model's Languages and writes the
 * user's pick back into the view model. The constructor does all the work. For each language it
 * makes a row holding a centered label, and the selected language gets a larger size, the accent
 * colour and a short underline beneath it. Each row carries its position in the list as its Tag.
 * The shared click handler uses that index to find the language, clear every Selected flag, set
 * the tapped one and assign it to the view model's Language.
 */
using MvvmCross.Localization;
using System.Collections.Generic;
using System.Linq;
using TalvoMex.Core.ViewModels.Login;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Droid.Utilities;
using FFImageLoading;
using FFImageLoading.Views;
namespace TalvoMex.Droid.Controls
{
    public class SelectLanguageControl : LinearLayout
    {
        #region Instance variables
        private SelectLanguageViewModel _vm;
        private Context _context;
        #endregion

        #region Constants

        #endregion

        #region Static fields
        #endregion

        #region Constructors
        public SelectLanguageControl(Context context, SelectLanguageViewModel vm) : base(context)
        {
            _vm = vm;
            _context = context;
            Orientation = global::Android.Widget.Orientation.Vertical;
            // With no languages the control stays an empty vertical layout, because no inner
            // container is created and nothing is added to it.
            if (_vm.Languages.Count == 0)
            {
                return;
            }

            _llMain = new LinearLayout(_context);
            _llMain.Orientation = global::Android.Widget.Orientation.Vertical;
            _llMain.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

            foreach (var lang in _vm.Languages)
            {
                _llLanguage = new LinearLayout(_context);
                _llLanguage.Orientation = global::Android.Widget.Orientation.Vertical;
                // The tag counter starts at 0 and rises by one per row, so the first row gets 0
                // and the second 1, matching each language's index in Languages; the click handler
                // relies on this to map a row back to its language.
                _llLanguage.Tag = tag++;
                _llLanguage.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                _txtLanguage = new TextView(_context);
                _txtLanguage.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                _txtLanguage.Text = lang.LangName;
                _txtLanguage.Gravity = GravityFlags.Center;
                Helper.SetCustomRegularFont(_txtLanguage, 6);
                _txtLanguage.SetPadding(Helper.ConvertDpToPx(12), Helper.ConvertDpToPx(12), Helper.ConvertDpToPx(12), Helper.ConvertDpToPx(12));
                if (lang.Selected)
                {
                    _txtLanguage.SetTextColor(this.Resources.GetColor(Resource.Color.day_number_color));
                    _txtLanguage.TextSize = Helper.IsTabletDevice() ? 24 : 20;
                }
                else
                {
                    _txtLanguage.SetTextColor(this.Resources.GetColor(Resource.Color.font_grey));
                    _txtLanguage.TextSize = Helper.IsTabletDevice() ? 20 : 16;
                }

                //_lblSeparator
                _lblSeparator = new TextView(_context);
                // The underline is 180 dp wide and 1 dp high, centered with 12 dp below it, and it
                // is attached only to the selected language's row.
                _lblSeparator.LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(180), Helper.ConvertDpToPx(1))
                {
                    BottomMargin = Helper.ConvertDpToPx(12),
                    Gravity = GravityFlags.Center
                };

                _lblSeparator.SetBackgroundColor(this.Resources.GetColor(Resource.Color.day_number_color));

                _llLanguage.AddView(_txtLanguage);

                if (lang.Selected)
                {
                    _llLanguage.AddView(_lblSeparator);
                }

                _llLanguageList.Add(_llLanguage);

                _llMain.AddView(_llLanguage);

                // The handler changes model state only. It clears every Selected flag before
                // setting the tapped one, so exactly one language ends up selected, and it then
                // hands the choice to the view model through Language.
                _llLanguage.Click += (sender, e) =>
                {
                    LinearLayout linearLayout = sender as LinearLayout;

                    Language selectedLanguage = _vm.Languages.ElementAt((int)linearLayout.Tag);
                    _vm.Languages.ForEach(x => x.Selected = false);
                    selectedLanguage.Selected = true;
                    _vm.Language = selectedLanguage;
                };
            }

            AddView(_llMain);
        }
        #endregion

        #region Events
        #endregion

        #region Private or protected methods

        /// <summary>
        /// These view fields are reassigned on every loop pass, so after construction they refer to
        /// the last row built. Each row stays reachable through the layout tree and through
        /// _llLanguageList.
        /// </summary>
        LinearLayout _llLanguage, _llMain;
        TextView _txtLanguage, _lblSeparator;
        int tag = 0;
        List<LinearLayout> _llLanguageList = new List<LinearLayout>();

        #endregion

        #region Static methods
        #endregion

        #region Static properties
        #endregion
    }

}
