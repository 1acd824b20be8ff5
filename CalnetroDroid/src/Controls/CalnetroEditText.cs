/*
 * An Android text entry whose keyboard follows an options object. Assigning Options stores the
 * object and reconfigures the input type right away, so the control reacts each time the property
 * is set. The preset properties cover whole-number and decimal entry. Other entry kinds leave the
 * keyboard as the XML or the base class set it.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Calnetro.Droid.Controls
{
    public enum CalnetroEditTextInputType
    {
        SingleLine,
        MultiLine,
        WholeNumber,
        Decimal,
        ActionPlan,
        Date
    }

    public class CalnetroEditTextOptions
    {
        public CalnetroEditTextInputType EntryType { get; set; }

        public int MaxCharacters { get; set; }
        public int MaxDecimals { get; set; }

        /// <summary>
        /// Returns a fresh instance on every read, so a caller can change its copy of the preset
        /// without affecting anyone else.
        /// </summary>
        public static CalnetroEditTextOptions NumberOnly =>
            new CalnetroEditTextOptions
            {
                EntryType = CalnetroEditTextInputType.WholeNumber,
                MaxCharacters = 0,
                MaxDecimals = 0
            };

        public static CalnetroEditTextOptions DecimalOnly =>
            new CalnetroEditTextOptions
            {
                EntryType = CalnetroEditTextInputType.Decimal,
                MaxCharacters = 0,
                MaxDecimals = 0
            };
    }

    public class CalnetroEditText : EditText
    {
        private CalnetroEditTextOptions _options;

        public CalnetroEditText(Context context) : base(context)
        {
        }

        public CalnetroEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CalnetroEditTextOptions Options
        {
            get => _options;
            set
            {
                _options = value;
                // Configure reads _options rather than the incoming value, so the assignment has
                // to happen first.
                Configure();
            }
        }

        private void Configure()
        {
            // Assigning null keeps whatever InputType was applied before; it does not reset the
            // keyboard.
            if (_options == null)
                return;

            ConfigureKeyboardType();
        }

        private void ConfigureKeyboardType()
        {
            // Only WholeNumber and Decimal change InputType. SingleLine, MultiLine, ActionPlan and
            // Date match no case, so the input type already on the view stays.
            switch (_options.EntryType)
            {
                case CalnetroEditTextInputType.WholeNumber:
                    InputType = InputTypes.ClassNumber;
                    break;
                case CalnetroEditTextInputType.Decimal:
                    // The decimal flag is combined with ClassNumber so the numeric keyboard also
                    // accepts a decimal point.
                    InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                    break;
            }
        }
    }
}
