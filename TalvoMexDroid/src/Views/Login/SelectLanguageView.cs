/*
 * Language selection screen. A SelectLanguageControl built from the view model fills the container
 * with the language rows. The next arrow passes the index of the first language marked Selected to
 * SelectLanguageCommand. The title is localized and read again whenever the view model raises a
 * TextSource change, so picking a language updates it at once.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using MvvmCross.Platform.WeakSubscription;
using System.ComponentModel;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Droid.Controls;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.Login
{
    [Activity(Label = "")]
    public class SelectLanguageView : BaseActivity<SelectLanguageViewModel>
    {
        private TextView _txtTitle;
        private LinearLayout _llContainer;
        private ImageView _btnNext;

        private MvxNotifyPropertyChangedEventSubscription _token;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_select_language);

            GetRefs();
            // A row tap only sets the view model's Language (its texts load at once); Next moves on
            // with the language marked Selected.
            _llContainer.AddView(new SelectLanguageControl(this, ViewModel));
            // FindIndex returns -1 when no language is marked Selected, and that -1 is what
            // SelectLanguageCommand then receives.
            _btnNext.Click += (sender, e) => ViewModel.SelectLanguageCommand.Execute(ViewModel.Languages.FindIndex(x => x.Selected));
            UpdateTitle();

            // The subscription starts after the first UpdateTitle call; the token field keeps it
            // alive for the activity's lifetime.
            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TextSource")
            {
                UpdateTitle();
            }
        }

        private void UpdateTitle()
        {
            _txtTitle.Text = ViewModel.TextSource.GetText("msgSelectLanguage");
        }

        private void GetRefs()
        {
            _txtTitle = (TextView)FindViewById(Resource.Id.main_select_language_title);
            _llContainer = (LinearLayout)FindViewById(Resource.Id.main_select_language_container);
            _btnNext = (ImageView)FindViewById(Resource.Id.main_select_language_btn_next);
        }
    }
}
