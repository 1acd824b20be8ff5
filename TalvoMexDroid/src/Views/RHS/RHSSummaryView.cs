/*
 * Shows a submitted form's summary and keeps it in step with the view model. OnCreate finds the
 * views, sets the fixed labels from the text source and subscribes to the view model's property
 * changes. OnResume asks the view model to load, but only while the inherited addFocus flag is
 * set. After that, ViewModelPropertyChanged does all the filling. A Summary change rebuilds the
 * header and the serious problem rows. A SummaryItems change retitles the two score columns and
 * redraws the score list.
 */
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Droid.Controls;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.RHS
{
    /// <summary>
    /// Summary of a submitted RHS form: institution, grade, one score row per score group in the
    /// chosen view (external, total, flagged, internal) and the serious problems found.
    /// </summary>
    [Activity(Label = "")]
    public class RHSSummaryView : BaseActivity<RHSSummaryViewModel>
    {
        TextView _txtInstitutionName, _txtGrade, _lblScore1, _lblScore2;
        LinearLayout _llSeriousProblems;
        MvxRecyclerView _rvScores;
        MvxNotifyPropertyChangedEventSubscription _token;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RHSSummaryView);

            _txtInstitutionName = FindViewById<TextView>(Resource.Id.txtInstitutionName);
            _txtGrade = FindViewById<TextView>(Resource.Id.txtGrade);
            _lblScore1 = FindViewById<TextView>(Resource.Id.lblScore1);
            _lblScore2 = FindViewById<TextView>(Resource.Id.lblScore2);
            _llSeriousProblems = FindViewById<LinearLayout>(Resource.Id.llSeriousProblems);
            _rvScores = FindViewById<MvxRecyclerView>(Resource.Id.rvScores);
            _rvScores.SetLayoutManager(new LinearLayoutManager(this));
            _rvScores.Adapter = new MvxRecyclerAdapter((IMvxAndroidBindingContext)BindingContext) { ItemTemplateId = Resource.Layout.item_rhs_summary_score };

            FindViewById<Button>(Resource.Id.btnExternalScores).Text = Text("msgExternal");
            FindViewById<Button>(Resource.Id.btnTotalScores).Text = Text("msgTotal");
            FindViewById<Button>(Resource.Id.btnFlaggedScores).Text = Text("msgFlagged");
            FindViewById<Button>(Resource.Id.btnInternalScores).Text = Text("msgInternal");
            FindViewById<TextView>(Resource.Id.lblSeriousProblems).Text = Text("msgSeriousProblems");

            // The token is kept in a field because a weak subscription lasts only while its token
            // stays referenced.
            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        /// <summary>
        /// Every label on this screen is looked up by key in the view model's text source.
        /// </summary>
        string Text(string key) => ViewModel.TextSource.GetText(key);

        protected override void OnResume()
        {
            base.OnResume();

            // The flag is cleared after the load, so later resumes (for example, returning from
            // another screen) do not reload the summary.
            if (addFocus)
            {
                ViewModel.LoadCommand.Execute(null);
                addFocus = false;
            }
        }

        /// <summary>
        /// Back goes where the view model says: closing, or (after a submit) a fresh forms list, in
        /// which case this summary is left too.
        /// </summary>
        public override void OnBackPressed()
        {
            // base.OnBackPressed is never called, so the screen closes only through the command or
            // the Finish below; FromAssessment is read after the command has run.
            ViewModel.BackCommand.Execute(null);
            if (ViewModel.FromAssessment)
                Finish();
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Summary))
            {
                _txtInstitutionName.Text = ViewModel.Summary.InstitutionName;
                _txtGrade.Text = Text("msgGrade") + ": " + ViewModel.Summary.Grade;
                // Old problem rows are dropped first, so a second Summary change does not add the
                // same problems twice.
                _llSeriousProblems.RemoveAllViews();
                // A null SeriousProblems list leaves the section empty instead of failing.
                foreach (var problem in ViewModel.Summary.SeriousProblems ?? Enumerable.Empty<QuestionDto>())
                    _llSeriousProblems.AddView(new RHSSeriousProblemControl(this, problem));
            }

            // The rows are refilled in place, so the list is redrawn by hand; the column headings
            // follow the chosen view.
            if (e.PropertyName == nameof(ViewModel.SummaryItems))
            {
                // The first row's type stands for the whole list; an empty list gives null.
                var type = ViewModel.SummaryItems.FirstOrDefault()?.Type;
                // Total and Flagged views both head the columns External and Internal. An Internal
                // view heads them Total and Flagged. Any other type, including null from an empty
                // list, heads them Flagged and Total.
                var bothSides = type == RHSSummaryItemType.Total || type == RHSSummaryItemType.Flagged;
                _lblScore1.Text = Text(bothSides ? "msgExternal" : type == RHSSummaryItemType.Internal ? "msgTotal" : "msgFlagged");
                _lblScore2.Text = Text(bothSides ? "msgInternal" : type == RHSSummaryItemType.Internal ? "msgFlagged" : "msgTotal");
                _rvScores.Adapter.NotifyDataSetChanged();
            }
        }
    }
}
