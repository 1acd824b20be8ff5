/*
 * Builds a question form control that pairs a free-text answer with one audio clip of up to 180
 * seconds, and keeps both in the QuestionDto it was given. Button clicks call the recording and
 * playback methods. Each of these sets Question.Media.State, redraws the buttons through
 * HandleViewVisibility and hands the actual audio work to the IAssessmentClickListener. A
 * System.Timers.Timer ticks once a second to drive the on-screen counter and the seekbar, and
 * every tick is posted to the main thread before it touches any view. Stopping a recording,
 * deleting the audio and leaving the text field each publish a QuestionUpdatedMessage through the
 * MvvmCross messenger.
 */
using System;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Views.Forms.ViewHolders;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;
using static Android.Widget.SeekBar;

namespace TalvoMex.Droid.Controls
{
    internal class AudioWithTextControl : FormBaseControl, View.IOnTouchListener,IOnSeekBarChangeListener
    {
        private EditText _txtAnswer;
        private SeekBar _seekbar;

        private ImageView _btnPlay;
        private ImageView _btnPause;
        private ImageView _btnDelete;
        private ImageView _btnStop;
        private LottieAnimationView _animationInitial;
        private LottieAnimationView _animationRecording;
        private TextView _txtRecording;
        private TextView _txtCurrentDuration;
        private TextView _txtTotalDuration;
        private TextView _txtLabel;

        private LinearLayout _llDuration;
        private LinearLayout _llInitial;
        /// <summary>
        /// Seconds of playback shown so far. The playback timer increments it and a seekbar drag
        /// overwrites it, so the next tick carries on from the dragged position.
        /// </summary>
        int time;

        /// <summary>
        /// Only one timer reference is kept. Recording and playback each assign a new timer here,
        /// and stop, pause and delete stop whichever one is current.
        /// </summary>
        private System.Timers.Timer _progressTimer;
        private IAssessmentClickListener _recordingClickListener;
        /// <summary>
        /// Resolved from the container on every access. It is used to run the timer callbacks on
        /// the UI thread.
        /// </summary>
        public IMvxMainThreadDispatcher Dispatcher { get { return Resolver.CurrentResolver.Resolve<IMvxMainThreadDispatcher>(); } }

        public AudioWithTextControl(Context context, QuestionDto question, IAssessmentClickListener recordingClickListener, bool isReview = false) : base(context, question, isReview)
        {
            Question = question;
            // The base class's question container is hidden, and Question.Label is shown through
            // _txtLabel in PopulateControl.
            _llQuestion.Visibility = ViewStates.Gone;
            _recordingClickListener = recordingClickListener;

            // Inflated with no parent and then added to _llContent, so every view lookup below
            // runs on this view before PopulateControl reads them.
            var view = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.AudioWithTextControl, null);

            _txtLabel = view.FindViewById<TextView>(Resource.Id.txtLabel);
            _txtAnswer = view.FindViewById<EditText>(Resource.Id.txtAnswer);

            _txtRecording = view.FindViewById<TextView>(Resource.Id.txtRecording);
            _txtCurrentDuration = view.FindViewById<TextView>(Resource.Id.txtCurrentDuration);
            _txtTotalDuration = view.FindViewById<TextView>(Resource.Id.txtTotalDuration);
            _seekbar = view.FindViewById<SeekBar>(Resource.Id.seekbar);
            _animationInitial = view.FindViewById<LottieAnimationView>(Resource.Id.animationInitial);
            _animationRecording = view.FindViewById<LottieAnimationView>(Resource.Id.animationRecording);

            _btnPlay = view.FindViewById<ImageView>(Resource.Id.btnPlay);
            _btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);
            _btnStop = view.FindViewById<ImageView>(Resource.Id.btnStop);
            _btnDelete = view.FindViewById<ImageView>(Resource.Id.btnDelete);

            _llDuration = view.FindViewById<LinearLayout>(Resource.Id.llDuration);
            _llInitial = view.FindViewById<LinearLayout>(Resource.Id.llInitial);

            _llContent.AddView(view);

            _txtLabel.Typeface = Helper.GetCustomRegularFont();
            _txtAnswer.Typeface = Helper.GetCustomRegularFont();
            _txtRecording.Typeface = Helper.GetCustomRegularFont();
            _txtCurrentDuration.Typeface = Helper.GetCustomRegularFont();
            _txtTotalDuration.Typeface = Helper.GetCustomRegularFont();

            _txtAnswer.TextChanged += Text_TextChanged;
            _txtAnswer.FocusChange += TxtAnswerFocusChange;

            _txtRecording.Text = TextSource.GetText("msgTapToStartRecording");
            // The idle animation and the prompt text both start a recording, while each remaining
            // button maps to one audio action.
            _animationInitial.Click += (s, e) => { StartRecording(); };
            _txtRecording.Click += (s, e) => { StartRecording(); };
            _btnStop.Click += (s, e) => { StopRecording(); };
            _btnPlay.Click += (s, e) => { PlayAudio(); };
            _btnPause.Click += (s, e) => { PauseAudio(); };
            _btnDelete.Click += (s, e) => { DeleteAudio(); };
            // Thumb drags are reported to OnProgressChanged on this instance.
            _seekbar.SetOnSeekBarChangeListener(this);

            // Runs last because it reads every view looked up above.
            PopulateControl();
        }

        void TxtAnswerFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Answer edits are published only when the field loses focus, not on each keystroke.
            if (!e.HasFocus)
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        void Text_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // In review mode the typed text never reaches Question.Value.
            if (!IsReview)
                Question.Value = _txtAnswer.Text;
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            SetPadding(Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0));
            SetBackgroundResource(Resource.Color.cwf_white);
            _txtLabel.Text = Question.Label;

            // A null or empty saved answer shows as an empty field.
            if (!string.IsNullOrEmpty(Question.Value))
            {
                _txtAnswer.Text = Question.Value;
            }
            else
            {
                _txtAnswer.Text = string.Empty;
            }

            if (!IsReview)
            {
                // The hint is set only outside review.
                _txtAnswer.Hint = TextSource.GetText("msgTypeYourComments");
            }

            SetAudioControlVisibility();
        }

        //Hide/Show/Update the views for audio controls
        void SetAudioControlVisibility()
        {
            // Everything starts hidden because HandleViewVisibility only changes the views
            // relevant to each state.
            HideAllAudioElements();
            // A question with no media gets a fresh one in the Initial state, so later code can
            // read Question.Media without a null check.
            if (Question.Media == null)
            {
                Question.Media = new MediaDto()
                {
                    State = AudioState.Initial,
                };
            }
            else
            {
                // Existing media shows its stored length with no total beside it; for example,
                // Length 75 is shown as 01:15.
                _txtCurrentDuration.Text = TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss");
                _txtTotalDuration.Text = "";
            }

            HandleViewVisibility(Question.Media.State);
        }

        void HideAllAudioElements()
        {
            _animationInitial.Visibility = ViewStates.Gone;
            _animationRecording.Visibility = ViewStates.Gone;
            _btnPlay.Visibility = ViewStates.Gone;
            _btnPause.Visibility = ViewStates.Gone;
            _txtRecording.Visibility = ViewStates.Gone;
            _llDuration.Visibility = ViewStates.Gone;
            _btnStop.Visibility = ViewStates.Gone;
            _btnDelete.Visibility = ViewStates.Gone;
            _seekbar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Repopulates the existing views. No new layout is inflated, and the click handlers
        /// attached in the constructor stay in place.
        /// </summary>
        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            //This condition is not to remove focus from other editText 
            if (v.GetType() == typeof(SeekBar))
            {
                // Consuming the SeekBar's touch keeps focus where it already is.
                return true;
            }

            // For other views, the parent is asked not to intercept the gesture and the answer
            // text is made selectable. Returning false lets the view still handle the touch
            // itself.
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            _txtAnswer.SetTextIsSelectable(true);
            return false;
        }

        public void StartRecording()
        {
            // Any previous clip is replaced by a new empty media of type Acc, so the length counts
            // up from 0.
            Question.Media = new MediaDto()
            {
                Type = MediaType.Acc,
                Length = 0
            };

            Question.Media.State = AudioState.Record;
            HandleViewVisibility(Question.Media.State);

            // Elapsed runs on a thread-pool thread, so every change to views and to Question is
            // posted to the main thread.
            _progressTimer = new System.Timers.Timer(1000);
            _progressTimer.AutoReset = true;
            _progressTimer.Elapsed += (sender, e) =>
            {

                Dispatcher.RequestMainThreadAction(() =>
                {
                    // The cap is 180 seconds, matching the fixed /03:00 total. The tick that finds
                    // Length already at 180 stops the recording instead of counting on.
                    if (Question.Media.Length >= 180)
                    {
                        StopRecording();
                        return;
                    }

                    Question.Media.Length += 1;
                    _txtCurrentDuration.Text = TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss");
                    _txtTotalDuration.Text = "/03:00";
                });
            };
            // The listener starts the real recording before the counter timer begins.
            _recordingClickListener.StartRecordingClick(Question);
            _progressTimer.Start();
        }

        public void StopRecording()
        {
            Question.Media.State = AudioState.Stop;
            HandleViewVisibility(Question.Media.State);
            _recordingClickListener.StopRecordingClick(Question);

            // The timer may not exist yet, so it is stopped only when set.
            if(_progressTimer!= null)
                _progressTimer.Stop();

            // The seekbar range becomes the clip length in seconds, so during playback Progress is
            // measured in seconds; a 42-second clip gives Max 42.
            _seekbar.Max = Question.Media.Length;
            Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        public void PlayAudio()
        {
            Question.Media.State = AudioState.Play;
            HandleViewVisibility(Question.Media.State);
            // This must follow HandleViewVisibility, whose Play case writes the fixed /03:00. Here
            // that text is replaced with the clip's own length.
            _txtTotalDuration.Text = "/"+TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss");
            
            _recordingClickListener.PlayAudio(Question);
            // Playback counting always starts from zero, including after a pause.
            time = 0;
            _progressTimer = new System.Timers.Timer(1000);
            _progressTimer.AutoReset = true;
            _progressTimer.Elapsed += (sender, e) =>
            {

                Dispatcher.RequestMainThreadAction(() =>
                {
                    time++;
                    _txtCurrentDuration.Text = TimeSpan.FromSeconds(time).ToString(@"mm\:ss");
                    _txtTotalDuration.Text = "/" + TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss"); 
                    // For a non-zero length the expression reduces to time, so Progress follows
                    // the seconds played against the Max set in StopRecording.
                    _seekbar.Progress = (int)((time / (float)Question.Media.Length * Question.Media.Length));
                    // Once the counter reaches the clip length, playback is paused, which also
                    // stops this timer. For a 5-second clip this happens on the fifth tick.
                    if(time >= Question.Media.Length)
                    {
                        PauseAudio();
                    }
                });
            };
            _progressTimer.Start();
        }

        public void PauseAudio()
        {
            // Pausing shows the Stop layout: progress goes back to 0, the play and delete buttons
            // are visible, and the pause button and seekbar are hidden.
            Question.Media.State = AudioState.Stop;
            HandleViewVisibility(Question.Media.State);
            _recordingClickListener.PauseAudio(Question);

            if (_progressTimer != null)
                _progressTimer.Stop();
        }

        public void DeleteAudio()
        {
            Question.Media.State = AudioState.Initial;
            // The full hide is needed because the Initial case doesn't hide the stop button or the
            // recording animation.
            HideAllAudioElements();
            HandleViewVisibility(Question.Media.State);
            if (_progressTimer != null)
                _progressTimer.Stop();
            // Playback is paused through the listener before the clip is deleted.
            _recordingClickListener.PauseAudio(Question);

            _recordingClickListener.DeleteAudio(Question);
            Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        public void HandleViewVisibility(AudioState state)
        {

            // Each case sets only the views it cares about, and the views it leaves alone keep
            // their previous visibility. This is why callers switching to Initial hide everything
            // first.
            switch (state)
            {
                case AudioState.Initial:
                    // The idle layout has no counter text and only the tap-to-record animation and
                    // prompt visible.
                    _txtCurrentDuration.Text = "";
                    _txtTotalDuration.Text = "";
                    _seekbar.Progress = 0;
                    _btnPlay.Visibility = ViewStates.Gone;
                    _btnPause.Visibility = ViewStates.Gone;
                    _btnDelete.Visibility = ViewStates.Gone;
                    _llDuration.Visibility = ViewStates.Gone;
                    _seekbar.Visibility = ViewStates.Gone;
                    _animationInitial.Visibility = ViewStates.Visible;
                    _txtRecording.Visibility = ViewStates.Visible;
                    break;

                case AudioState.Record:
                    // Shows the seconds recorded so far against the 3-minute cap, with only the
                    // stop button available.
                    _txtCurrentDuration.Text = TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss");
                    _txtTotalDuration.Text =  "/03:00";
                    _animationRecording.PlayAnimation();
                    _txtRecording.Visibility = ViewStates.Gone;
                    _animationInitial.Visibility = ViewStates.Gone;
                    _animationRecording.Visibility = ViewStates.Visible;
                    _llDuration.Visibility = ViewStates.Visible;
                    _btnStop.Visibility = ViewStates.Visible;
                    break;

                case AudioState.Stop:
                    // After recording or pausing, the counter shows the full clip length, and only
                    // the play and delete buttons are offered.
                    _seekbar.Progress = 0;
                    _txtCurrentDuration.Text = TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss");
                    _txtTotalDuration.Text = "";
                    _animationRecording.Visibility = ViewStates.Gone;
                    _btnStop.Visibility = ViewStates.Gone;
                    _btnPause.Visibility = ViewStates.Gone;
                    _seekbar.Visibility = ViewStates.Gone;
                    _llDuration.Visibility = ViewStates.Visible;
                    _btnDelete.Visibility = ViewStates.Visible;
                    _btnPlay.Visibility = ViewStates.Visible;
                    _btnPlay.Visibility = ViewStates.Visible;

                    break;

                case AudioState.Pause:
                case AudioState.Play:
                default:
                    // Play, Pause and any other state share one layout. The counter resets to
                    // 00:00 and the total shows /03:00 until PlayAudio overwrites it.
                    _txtCurrentDuration.Text = TimeSpan.FromSeconds(0).ToString(@"mm\:ss");
                    _txtTotalDuration.Text = "/03:00";
                    _btnPlay.Visibility = ViewStates.Gone;
                    _btnPause.Visibility = ViewStates.Visible;
                    _seekbar.Visibility = ViewStates.Visible;
                    _llDuration.Visibility = ViewStates.Visible;
                    _btnDelete.Visibility = ViewStates.Visible;
                    break;
            }
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            //This Method will be called when user change the progress using thumb on seekbar, the audio is seeked to the new position
            if (fromUser)
            {
                // Progress is in seconds because Max is the clip length, and time is set to it so
                // a running playback timer continues from there. With Length 30 and progress 12,
                // time becomes 12 and the listener gets (int)(30000f/30) * 12 = 12000, the
                // position in milliseconds.
                var maxLength = Question.Media.Length;
                int maxLengthMs = maxLength * 1000;
                time = (int)((maxLength / (float)Question.Media.Length * progress));
                _txtCurrentDuration.Text = TimeSpan.FromSeconds(time).ToString(@"mm\:ss");
                _txtTotalDuration.Text = "/" + TimeSpan.FromSeconds(Question.Media.Length).ToString(@"mm\:ss");

                _recordingClickListener.SeekAudio(((int)((float)maxLengthMs / Question.Media.Length) * progress));
            }
        }

        /// <summary>
        /// Only the progress changes matter, so the start and end of a touch need no action.
        /// </summary>
        public void OnStartTrackingTouch(SeekBar seekBar) { }

        public void OnStopTrackingTouch(SeekBar seekBar) { }
    }
}
