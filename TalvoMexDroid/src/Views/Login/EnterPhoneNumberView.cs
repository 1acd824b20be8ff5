/*
 * Runs an Android screen where the user types an identifier and picks one of four display
 * languages. OnCreate loads the layout, looks up the widgets, wires their events, binds the input
 * layout's hint to localized text, and then subscribes weakly to view model property changes. A
 * "Language" change re-runs UpdateLanguage. The next button is shown only while the field holds
 * text, and tapping it runs NextCommand. Each language label sends a fixed position to
 * SelectLanguageCommand.
 */
using Android.App;
using Android.OS;
using Android.Views;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Droid.Views.Common;
using Android.Support.Design.Widget;
using MvvmCross.Platform.WeakSubscription;
using System.ComponentModel;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Graphics;
using System;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Android.Text;

namespace TalvoMex.Droid.Views.Login
{ 
    [Activity(Label = "")]
    public class EnterPhoneNumberView : BaseActivity<EnterPhoneNumberViewModel>
    {
        private TextInputEditText _txtUserId;
        private TextInputLayout _tluserId;
        private ImageView _btnNext;
        private TextView _txtEnglish;
        private TextView _txtHindi;
        private TextView _txtBengali;
        private TextView _txtOriya;

        /// <summary>
        /// Held in a field because a MvvmCross weak subscription stops delivering once its token is
        /// garbage collected.
        /// </summary>
        private MvxNotifyPropertyChangedEventSubscription _token;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_enter_user_id);

            // GetRefs must come first, since CreateUI and InitializeBindings dereference the
            // widget fields it fills.
            GetRefs();
            CreateUI();
            InitializeBindings();

           _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged); ;
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is matched as a literal string, so changes to any other view model
            // property are ignored here.
            if(e.PropertyName == "Language")
            {
                UpdateLanguage();
            }
        }

        private void CreateUI()
        {
            // TextChanged fires only on later edits, so an empty starting field is handled here.
            if (string.IsNullOrEmpty(_txtUserId.Text))
            {
                _btnNext.Visibility = ViewStates.Invisible;
            }

            _txtUserId.TextChanged += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(e.Text.ToString()))
                {
                    _btnNext.Visibility = ViewStates.Visible;
                }
                else
                {
                    _btnNext.Visibility = ViewStates.Invisible;
                }
            };

            _btnNext.Click += _btnNext_Click;

            // The command receives zero-based positions 0 to 3, while UpdateLanguage tests
            // Language.Id against 1 to 4. How the two relate is decided by the view model.
            _txtEnglish.Click += (sender, e) => ViewModel.SelectLanguageCommand.Execute(0);
            _txtHindi.Click += (sender, e) => ViewModel.SelectLanguageCommand.Execute(1);
            _txtBengali.Click += (sender, e) => ViewModel.SelectLanguageCommand.Execute(2);
            _txtOriya.Click += (sender, e) => ViewModel.SelectLanguageCommand.Execute(3);

            UpdateLanguage();
        }

        private void _btnNext_Click(object sender, EventArgs e)
        {
            ViewModel.NextCommand.Execute(null);
        }

        /// <summary>
        /// Hides the label whose Id matches the current language and shows the rest. With Id 2,
        /// Hindi is gone and English, Bengali and Oriya stay visible. An Id outside 1 to 4 leaves
        /// all four labels visible.
        /// </summary>
        private void UpdateLanguage()
        {
            if(ViewModel.Language.Id == 1)
            {
                _txtEnglish.Visibility = ViewStates.Gone;               
            }
            else
            {
                _txtEnglish.Visibility = ViewStates.Visible;
            }

            if (ViewModel.Language.Id == 2)
            {
                _txtHindi.Visibility = ViewStates.Gone;
            }
            else
            {
                _txtHindi.Visibility = ViewStates.Visible;
            }
            if (ViewModel.Language.Id == 3)
            {
                _txtBengali.Visibility = ViewStates.Gone;
            }
            else
            {
                _txtBengali.Visibility = ViewStates.Visible;
            }
            if (ViewModel.Language.Id == 4)
            {
                _txtOriya.Visibility = ViewStates.Gone;
            }
            else
            {
                _txtOriya.Visibility = ViewStates.Visible;
            }
            
        }

        private void GetRefs()
        {
            _txtUserId = (TextInputEditText)FindViewById(Resource.Id.main_enter_user_id_edt_userId);
            _tluserId = (TextInputLayout)FindViewById(Resource.Id.main_enter_user_id_tl_userId);
            _btnNext = (ImageView)FindViewById(Resource.Id.main_enter_user_id_btn_next);

            _txtEnglish = (TextView)FindViewById(Resource.Id.main_choose_english);
            _txtHindi = (TextView)FindViewById(Resource.Id.main_choose_hindi);
            _txtBengali = (TextView)FindViewById(Resource.Id.main_choose_bengali);
            _txtOriya = (TextView)FindViewById(Resource.Id.main_choose_oriya);
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<EnterPhoneNumberView, EnterPhoneNumberViewModel>();
            // The hint comes from TextSource through the "Language" converter using key
            // "msgEnterYourUserId". No binding takes effect until Apply runs.
            set.Bind(_tluserId).For(l => l.Hint).To(vm => vm.TextSource).WithConversion("Language", "msgEnterYourUserId");
            set.Apply();
        }
    }
}
