/*
 * Provides a two-field editor for a name and a phone number and exposes both as one string value.
 * Each field sits in a hinted input layout inside a padded frame, with a clear icon overlaid at
 * its end that shows only while the field has text. The combined Value has the form name;;phone.
 * It is parsed once at construction to pre-fill the fields, and rebuilt and announced through
 * ValueChanged whenever a field loses focus or is cleared with its icon. Focus changes also switch
 * each field's tint between a neutral colour and a highlight colour.
 */
using MvvmCross.Localization;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using TalvoMex.Core;
using TalvoMex.Droid.Utilities;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;
using Java.Util;
using MvvmCross.Binding.BindingContext;
using Calnetro.Core.Core;
using Calnetro.Core;
namespace TalvoMex.Droid.Controls
{
    public class SubNamePhoneControl : LinearLayout
    {
        public TextInputEditText _txtPhone;
        TextInputLayout _tlPhone;
        FrameLayout _flPhone;
        ImageView _btnClearPhone;
        public TextInputEditText _txtName;
        TextInputLayout _tlName;
        FrameLayout _flName;
        ImageView _btnClearName;
        Context _context;
        /// <summary>
        /// Holds the combined answer as name;;phone. It is set from the constructor argument and
        /// replaced by SetValue; typing alone does not change it.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Raised with the new Value each time SetValue runs, after Value has been updated; it is
        /// not raised while the constructor pre-fills the fields.
        /// </summary>
        public event EventHandler<String> ValueChanged;
        

        #region Constructors
        public SubNamePhoneControl(Context context, string value, bool isReview = false) : base(context)
        {
            Value = value;
            _context = context;

            SetBackgroundResource(Android.Resource.Color.Transparent);
            Orientation = global::Android.Widget.Orientation.Vertical;
            LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) 
            { 
                Gravity = GravityFlags.Left 
            };

            //Name
            _txtName = new TextInputEditText(context);
            _txtName.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            _txtName.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            _txtName.Typeface = Helper.GetCustomRegularFont();
            _txtName.ImeOptions = ImeAction.Done;
            _txtName.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.edittext_color);
            // The 40 dp end padding keeps typed text clear of the 25 dp clear icon that overlaps
            // the field's end edge.
            _txtName.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(40), Helper.ConvertDpToPx(15));

            // Wrapping the context applies the Theme_TextInputLayout style to this input layout,
            // and the hint text comes from the localized resources.
            _tlName = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.Theme_TextInputLayout)) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
            _tlName.Hint = TextSource.GetText("msgName");
            _tlName.AddView(_txtName);

            _btnClearName = new ImageView(context);
            _btnClearName.Visibility = ViewStates.Gone;
            // The icon is placed at the end of the frame and centered vertically, drawn on top of
            // the input layout added before it.
            _btnClearName.LayoutParameters = new FrameLayout.LayoutParams(Helper.ConvertDpToPx(25), Helper.ConvertDpToPx(25), GravityFlags.End | GravityFlags.CenterVertical) 
            { 
                MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5) 
            };

            _btnClearName.SetImageDrawable(ContextCompat.GetDrawable(context, TalvoMex.Droid.Resource.Drawable.cancel_icon_drawable));
            // Clearing resets the tint to neutral only when the field isn't focused, since a
            // focused field keeps its highlight tint. It then commits the change at once through
            // SetValue instead of waiting for focus loss.
            _btnClearName.Click += (sender, e) => 
            {
                if (!_txtName.HasFocus)
                {
                    _txtName.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.edittext_color);
                }
                _txtName.Text = null;
                SetValue();
            };

            _flName = new FrameLayout(context) 
            { 
                LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent) 
                { 
                    BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(8) 
                } 
            };

            _flName.SetPadding(Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(10));
            _flName.SetBackgroundResource(Resource.Drawable.termsandconditions_edittext_background); 
            _flName.AddView(_tlName);
            _flName.AddView(_btnClearName);

            // The handlers are attached before PopulateControl runs, so pre-filled text already
            // makes the clear icon visible.
            _txtName.TextChanged += _txtName_TextChanged;
            _txtName.FocusChange += _txtName_FocusChange;
            AddView(_flName);

            //Phone
            _txtPhone = new TextInputEditText(context);
            _txtPhone.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            _txtPhone.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            _txtPhone.Typeface = Helper.GetCustomRegularFont();
            _txtPhone.ImeOptions = ImeAction.Done;
            // Phone-class input brings up the phone keypad; no format is checked here.
            _txtPhone.InputType = Android.Text.InputTypes.ClassPhone;
            _txtPhone.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.edittext_color);
            _txtPhone.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(40), Helper.ConvertDpToPx(15));

            _tlPhone = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.Theme_TextInputLayout)) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
            _tlPhone.Hint = TextSource.GetText("msgPhoneNumber");
            _tlPhone.AddView(_txtPhone);

            _btnClearPhone = new ImageView(context);
            _btnClearPhone.Visibility = ViewStates.Gone;
            _btnClearPhone.LayoutParameters = new FrameLayout.LayoutParams(Helper.ConvertDpToPx(25), Helper.ConvertDpToPx(25), GravityFlags.End | GravityFlags.CenterVertical) 
            { 
                MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5) 
            };

            _btnClearPhone.SetImageDrawable(ContextCompat.GetDrawable(context, TalvoMex.Droid.Resource.Drawable.cancel_icon_drawable));
            // Same steps as the name clear icon, applied to the phone field.
            _btnClearPhone.Click += (sender, e) => 
            {
                if (!_txtPhone.HasFocus)
                {
                    _txtPhone.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.edittext_color);
                }
                _txtPhone.Text = null;
                SetValue();
            };

            _flPhone = new FrameLayout(context) 
            { 
                LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent) 
                { 
                    BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(30) : Helper.ConvertDpToPx(12) 
                } 
            };
            _flPhone.SetPadding(Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(10));
            _flPhone.SetBackgroundResource(Resource.Drawable.termsandconditions_edittext_background);
            _flPhone.AddView(_tlPhone);
            _flPhone.AddView(_btnClearPhone);

            AddView(_flPhone);

            _txtPhone.TextChanged += _txtPhone_TextChanged;
            _txtPhone.FocusChange += _txtPhone_FocusChange;

            // This call must stay last because it needs both fields and their TextChanged handlers
            // in place.
            PopulateControl();
        }
        #endregion
        #region Events

        #endregion

        #region Private or protected methods

        /// <summary>
        /// Fills the fields from Value through VellavoHelper.GetNamePhoneValues: the first piece
        /// goes to the name and the second, if present, to the phone. A null or empty Value leaves
        /// both fields blank. Setting Text here fires TextChanged, which shows the clear icons, but
        /// not SetValue, so ValueChanged is not raised.
        /// </summary>
        protected void PopulateControl()
        {
            if(!String.IsNullOrEmpty(Value))
            {
                var arrValue = VellavoHelper.GetNamePhoneValues(Value);

                if(arrValue.Any())
                {
                    _txtName.Text = arrValue[0];
                    if(arrValue.Count() > 1)
                    {
                        _txtPhone.Text = arrValue[1];
                    }
                }
            }
        }

        /// <summary>
        /// On focus loss the tint shows whether the field holds text, neutral when empty and
        /// highlighted when filled, and the combined value is committed. On focus gain the
        /// highlight tint is applied regardless of content.
        /// </summary>
        void _txtPhone_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                // The phone field's tint depends on whether the phone itself is filled.
                if (String.IsNullOrEmpty(_txtPhone.Text))
                {
                    _txtPhone.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.edittext_color);
                }
                else
                {
                    _txtPhone.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.note_menu_title_color);
                }
                SetValue();
                return;
            }

            _txtPhone.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.note_menu_title_color);
        }

        /// <summary>
        /// Keeps the clear icon in step with the text, so it appears only while there is something
        /// to clear; this also runs when the clear icon sets Text to null.
        /// </summary>
        void _txtPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_txtPhone.Text))
            {
                _btnClearPhone.Visibility = ViewStates.Visible;
            }
            else
            {
                _btnClearPhone.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Follows the same visibility rule as the phone field, using the name's text.
        /// </summary>
        void _txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_txtName.Text))
            {
                _btnClearName.Visibility = ViewStates.Visible;
            }
            else
            {
                _btnClearName.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Mirrors the phone focus handler for the name field, using the name's own text to choose
        /// the tint and committing the value on focus loss.
        /// </summary>
        void _txtName_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (String.IsNullOrEmpty(_txtName.Text))
                {
                    _txtName.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.edittext_color);
                }
                else
                {
                    _txtName.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.note_menu_title_color);
                }
                SetValue();
                return;
            }
            _txtName.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.note_menu_title_color);
        }

        /// <summary>
        /// Joins both fields with ";;", so name "abc" and phone "123" give "abc;;123" and an empty
        /// phone gives "abc;;". Both parts are always written, so the separator is present even
        /// when both fields are empty. ValueChanged is raised only after Value holds the new
        /// string.
        /// </summary>
        void SetValue()
        {
            Value = _txtName.Text + ";;" + _txtPhone.Text;
            ValueChanged?.Invoke(this, Value);
        }

        #endregion
        /// <summary>
        /// Gets the text source.
        /// </summary>
        /// <value>The text source.</value>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName);

        #region Static methods
        #endregion

        #region Static properties
        #endregion
    }
}
