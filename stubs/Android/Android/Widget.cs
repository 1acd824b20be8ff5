// Stand-in for the Android.Widget views: TextView/EditText keep text, hint and input settings and raise
// TextChanged / EditorAction; buttons click; compound buttons toggle and raise CheckedChange (a RadioGroup
// keeps one child checked); layouts hold children; progress and seek bars keep their value; PopupWindow
// shows its content as a window on the current activity.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class TextView : View
    {
        string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>Setting it raises TextChanged (null becomes empty).</summary>
        public string Text
        {
            get => text;
            set
            {
                var before = text.Length;
                text = value ?? string.Empty;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before, text.Length));
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Hint { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        public InputTypes InputType { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        public PaintFlags PaintFlags { get; set; }

        public float TextSize { get; set; }

        public Typeface Typeface { get; set; }

        public Color? TextColor { get; private set; }

        public ColorStateList TextColors { get; private set; }

        public bool AllCaps { get; private set; }

        public bool SingleLine { get; private set; }

        public int Lines { get; private set; }

        public int MaxLines { get; private set; }

        public bool TextIsSelectable { get; private set; }

        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public void SetText(string text, BufferType type) => Text = text;

        public void SetTextColor(Color color)
        {
            TextColor = color;
            TextColors = ColorStateList.ValueOf(color);
        }

        public void SetTextColor(ColorStateList colors)
        {
            TextColors = colors;
            TextColor = colors?.DefaultColor;
        }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;

        public void SetLines(int lines) => Lines = lines;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            CompoundDrawables = new[] { left, top, right, bottom };

        /// <summary>
        /// Stores the drawables exactly as SetCompoundDrawables does; Android also sets each
        /// drawable's bounds to its intrinsic size.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            CompoundDrawables = new[] { left, top, right, bottom };

        /// <summary>Selectable text takes focus and clicks (like Android).</summary>
        public void SetTextIsSelectable(bool selectable)
        {
            TextIsSelectable = selectable;
            Focusable = selectable;
            FocusableInTouchMode = selectable;
            Clickable = selectable;
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public enum BufferType
        {
            Normal = 0,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Init();
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        void Init()
        {
            Clickable = true;
            FocusableInTouchMode = true;
        }

        internal override bool HostType(string text)
        {
            if (!Enabled || !Focusable)
                return false;
            Text = text;
            return true;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
            Focusable = true;
        }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public ColorStateList ButtonTintList { get; set; }

        /// <summary>Changing it raises CheckedChange.</summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                if (value && Parent is RadioGroup group)
                    group.OnChildChecked(this);
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>Toggles, then calls the click listeners.</summary>
        public override bool PerformClick()
        {
            Toggle();
            // Always returns true, even with no click listeners; Android's CompoundButton returns
            // whether a listener handled the click.
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        /// <summary>A tap checks a radio button but never unchecks it.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }

            public float Weight { get; set; }
        }
    }

    /// <summary>Keeps at most one checked radio button among its direct children.</summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        internal void OnChildChecked(CompoundButton checkedChild)
        {
            foreach (var child in Children)
                if (child != checkedChild && child is RadioButton radio && radio.Checked)
                    radio.Checked = false;
        }

        internal override void AddViewInternal(View child, int index)
        {
            base.AddViewInternal(child, index);
            if (child is RadioButton radio && radio.Checked)
                OnChildChecked(radio);
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class ProgressBar : View
    {
        int progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Lowering Max does not clamp a current Progress above it; Android's setMax pulls the
        /// progress down to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;

        public int Progress
        {
            get => progress;
            set => SetProgress(value, false);
        }

        internal void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(Max, value));
            if (value == progress)
                return;
            progress = value;
            OnProgressChanged(fromUser);
        }

        internal virtual void OnProgressChanged(bool fromUser)
        {
        }
    }

    public abstract class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context)
        {
        }
    }

    /// <summary>Raises ProgressChanged and the listener when the value changes; the host "types" a number to drag it.</summary>
    public class SeekBar : AbsSeekBar
    {
        IOnSeekBarChangeListener listener;

        public SeekBar(Context context) : base(context)
        {
            Clickable = true;
            Focusable = true;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => listener = l;

        internal override void OnProgressChanged(bool fromUser)
        {
            listener?.OnProgressChanged(this, Progress, fromUser);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        internal override bool HostType(string text)
        {
            if (!Enabled || !int.TryParse(text, out var value))
                return false;
            listener?.OnStartTrackingTouch(this);
            SetProgress(value, true);
            listener?.OnStopTrackingTouch(this);
            return true;
        }

        public interface IOnSeekBarChangeListener
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);

            void OnStartTrackingTouch(SeekBar seekBar);

            void OnStopTrackingTouch(SeekBar seekBar);
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    /// <summary>Shown as a window on the anchor's activity (like a dialog); a tap outside dismisses it when OutsideTouchable.</summary>
    public class PopupWindow : Java.Lang.Object
    {
        PopupDialog dialog;

        /// <summary>
        /// The width and height are ignored; Android uses them as the popup's size.
        /// </summary>
        public PopupWindow(View contentView, int width, int height)
        {
            ContentView = contentView;
        }

        public View ContentView { get; }

        public bool OutsideTouchable { get; set; }

        public Drawable BackgroundDrawable { get; private set; }

        public bool IsShowing => dialog != null && dialog.IsShowing;

        public event EventHandler DismissEvent;

        public void SetBackgroundDrawable(Drawable background) => BackgroundDrawable = background;

        /// <summary>
        /// The anchor only supplies the context and the offsets are ignored: the content is shown
        /// as a dialog window rather than placed below the anchor as Android does.
        /// </summary>
        public void ShowAsDropDown(View anchor, int xoff, int yoff)
        {
            if (IsShowing)
                return;
            dialog = new PopupDialog(anchor.Context, this);
            dialog.SetCancelable(OutsideTouchable);
            dialog.DismissEvent += (s, e) => DismissEvent?.Invoke(this, EventArgs.Empty);
            dialog.Show();
        }

        public void Dismiss() => dialog?.Dismiss();

        sealed class PopupDialog : Dialog
        {
            readonly PopupWindow popup;

            public PopupDialog(Context context, PopupWindow popup) : base(context)
            {
                this.popup = popup;
            }

            internal override View CreateContent()
            {
                (popup.ContentView.Parent as ViewGroup)?.RemoveView(popup.ContentView);
                return popup.ContentView;
            }
        }
    }
}
