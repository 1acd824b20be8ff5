/*
 * Shows four language rows and marks the one matching the view model's SelectedLanguageId with a
 * "(Selected)" suffix and a bold font. A tap on a row goes to SaveLanguageCommand. The screen does
 * not redraw after a tap: it waits for the view model to raise a change of its Language property,
 * then repaints every row from SelectedLanguageId. Back and the toolbar arrow both go through
 * BackCommand rather than the activity's own back handling.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Widget;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Views.Common;
using MvvmCross.Platform.WeakSubscription;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class ChangeLanguageView : BaseActivity<Core.ViewModels.Home.ChangeLanguageViewModel>
    {
        /// <summary>
        /// The order matters. SetContentView must run before GetRefs so FindViewById can find the
        /// views, and GetRefs must run before SetupToolbar and CreateUi because both use the
        /// looked-up fields. The subscription comes last, so no change event arrives before the
        /// rows are set up.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ChangeLanguageView);

            GetRefs();
            SetupToolbar();

            CreateUi();

            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private Android.Support.V7.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle, _txtHindi, _txtEnglish, _txtOriya, _txtBengali;
        private LinearLayout _llEnglish, _llHindi, _llOriya, _llBengali;
        /// <summary>
        /// Token returned by WeakSubscribe, kept in a field so the subscription stays referenced
        /// for as long as the activity lives.
        /// </summary>
        private MvxNotifyPropertyChangedEventSubscription _token;

        private void GetRefs()
        {
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _llEnglish = FindViewById<LinearLayout>(Resource.Id.llEnglish);
            _llHindi = FindViewById<LinearLayout>(Resource.Id.llHindi);
            _llBengali = FindViewById<LinearLayout>(Resource.Id.llBengali);
            _llOriya = FindViewById<LinearLayout>(Resource.Id.llOriya);
            _txtEnglish = FindViewById<TextView>(Resource.Id.txtEnglish);
            _txtHindi = FindViewById<TextView>(Resource.Id.txtHindi);
            _txtBengali = FindViewById<TextView>(Resource.Id.txtBengali);
            _txtOriya = FindViewById<TextView>(Resource.Id.txtOriya);
        }

        private void SetupToolbar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);

            // The title comes from the view model's text source under the key "msgChangeLanguage",
            // not from the activity label, which is empty.
            _toolbarTitle.Text = ViewModel.TextSource.GetText("msgChangeLanguage");
        }

        public override void OnBackPressed()
        {
            // Base OnBackPressed is not called, so the activity does not finish itself here;
            // whatever BackCommand does decides the navigation.
            ViewModel.BackCommand.Execute();
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            // Returning true tells the support library that the Up press has been handled.
            return true;
        }


        private void CreateUi()
        {

            UpdateLanguageSelected();
            _llEnglish.Click += _llEnglish_Click;
            _llHindi.Click += _llHindi_Click;
            _llBengali.Click += _llBengali_Click;
            _llOriya.Click += _llOriya_Click;
        }

        private void UpdateLanguageSelected()
        {
            // Every label goes back to the regular font first, so only the selected one is bold.
            Helper.SetCustomRegularFont(_txtEnglish);
            Helper.SetCustomRegularFont(_txtHindi);
            Helper.SetCustomRegularFont(_txtBengali);
            Helper.SetCustomRegularFont(_txtOriya);
            // Ids 1, 2 and 3 select English, Hindi and Bengali. Any other value, such as 0 or 4,
            // falls to the last branch and marks Oriya. Each branch rewrites all four labels,
            // which removes a "(Selected)" suffix left from an earlier repaint.
            if (ViewModel.SelectedLanguageId == 1)
            {
                _txtEnglish.Text = "English  (Selected)";
                Helper.SetCustomBoldFont(_txtEnglish);
                _txtHindi.Text = "हिंदी";
                _txtBengali.Text = "বাংলা";
                _txtOriya.Text = "ଡିଆ";
            }
            else if (ViewModel.SelectedLanguageId == 2)
            {
                _txtEnglish.Text = "English";
                _txtBengali.Text = "বাংলা";
                _txtOriya.Text = "ଡିଆ";
                _txtHindi.Text = "हिंदी  (Selected)";
                Helper.SetCustomBoldFont(_txtHindi);

            }
            else if (ViewModel.SelectedLanguageId == 3)
            {
                _txtEnglish.Text = "English";
                _txtBengali.Text = "বাংলা  (Selected)";
                Helper.SetCustomBoldFont(_txtBengali);
                _txtOriya.Text = "ଡିଆ";
                _txtHindi.Text = "हिंदी";
            }
            else
            {
                _txtEnglish.Text = "English";
                _txtBengali.Text = "বাংলা";
                _txtOriya.Text = "ଡିଆ  (Selected)";
                Helper.SetCustomBoldFont(_txtOriya);
                _txtHindi.Text = "हिंदी";
            }
        }

        /// <summary>
        /// Each row passes a fixed argument to SaveLanguageCommand. The highlighted row changes
        /// only when the view model later raises Language.
        /// </summary>
        private void _llOriya_Click(object sender, EventArgs e)
        {
            ViewModel.SaveLanguageCommand.Execute(3);
        }

        private void _llBengali_Click(object sender, EventArgs e)
        {
            ViewModel.SaveLanguageCommand.Execute(2);
        }

        private void _llHindi_Click(object sender, EventArgs e)
        {
            ViewModel.SaveLanguageCommand.Execute(1);
        }

        private void _llEnglish_Click(object sender, EventArgs e)
        {
            ViewModel.SaveLanguageCommand.Execute(0);
        }

        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the Language property triggers a repaint, but UpdateLanguageSelected reads
            // SelectedLanguageId. The view model must therefore update that id before raising
            // Language, or the new row will not be highlighted.
            if (e.PropertyName == nameof(ViewModel.Language))
            {
                UpdateLanguageSelected();
            }
        }
    }
}
