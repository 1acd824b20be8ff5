/*
 * Collects a date range in two side-by-side read-only fields, From and To, which share one date
 * picker. The field tapped last is kept in _etActive, so the picker's callback knows which field
 * to fill. The callback keeps the range in order, and SetValue stores it in Question.Value as From
 * and To joined by "|-|", then publishes a QuestionUpdatedMessage. PopulateControl splits that
 * value back into the fields and keeps To disabled until From has a date, except in review mode,
 * where both fields are locked. Update clears the fields before it repopulates them.
 */
namespace TalvoMex.Droid.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using Android.App;
  using Android.Content;
  using Android.Graphics;
  using Android.Text;
  using Android.Views;
  using Android.Widget;
  using TalvoMex.Core.Course.Contract.Dto;
  using TalvoMex.Core.Messages;
  using TalvoMex.Droid.Utilities;
  using MvvmCross.Plugins.Messenger;
  using Calnetro.Core.Core.Resolver;
  using Calnetro.Core.CommonBusiness;

  public class DateRangeControl : FormBaseControl
  {
    EditText _etFrom;
    EditText _etTo;
    EditText _etActive;
    TextView _txtFrom;
    TextView _txtTo;
    LinearLayout _llFrom;
    LinearLayout _llTo;
    LinearLayout _llDates;
    DatePickerDialog _datePickerDialog;

        ICalnetroPrompt Prompt => CurrentResolver.Resolve<ICalnetroPrompt>();

    public DateRangeControl(Context context, QuestionDto question, bool isReview) : base(context, question, isReview)
    {
      // Each holder has weight 1, so From and To split the row evenly. Both sides share the same
      // parameter objects.
      var lpWeightHalf = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Weight = 1f };
      var lpWeightFull = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

      _llDates = new LinearLayout(context) { Orientation = Orientation.Horizontal, LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
      _llContent.AddView(_llDates);

      _llFrom = new LinearLayout(context) { Orientation = Orientation.Horizontal, LayoutParameters = lpWeightHalf };
      _llDates.AddView(_llFrom);
      _etFrom = new EditText(context) { LayoutParameters = lpWeightFull, Typeface = Typeface.Default, TextSize = Helper.IsTabletDevice() ? 18 : 16, Hint = "From" };
      _llFrom.AddView(_etFrom);
      _etFrom.Click += (sender, args) => {
        // Both fields open the same dialog, so the active field must be recorded before the dialog
        // is shown.
        _etActive = _etFrom;
        _datePickerDialog.Show();
      };

      // _etTo is assigned further down, but this handler runs only on a later text change, and by
      // then _etTo exists. Any From text, including text set by PopulateControl, unlocks To.
      _etFrom.TextChanged += (sender, args) => {
        if (!IsReview && !_etTo.Enabled)
        {
          _etTo.Enabled = true;
        }
      };

      _llTo = new LinearLayout(context) { Orientation = Orientation.Horizontal, LayoutParameters = lpWeightHalf };
      _llDates.AddView(_llTo);
      _etTo = new EditText(context) { LayoutParameters = lpWeightFull, Typeface = Typeface.Default, TextSize = Helper.IsTabletDevice() ? 18 : 16, Hint = "To" };
      _llTo.AddView(_etTo);

      _etTo.Click += (sender, args) => {
        _etActive = _etTo;
        _datePickerDialog.Show();
      };

      _datePickerDialog = new DatePickerDialog(context, (sender, args) => {
        if (_etActive == _etFrom)
        {
          // Check if selcted end date then change only if date selected for start is after end date
          if (!string.IsNullOrEmpty(_etTo.Text) && args.Date > DateTime.ParseExact(_etTo.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture))
          {
            _etTo.Text = "";
          }

          _etActive.Text = args.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
        else if (_etActive == _etTo)
        {
          // Check if To is empty or To date is greater than from date
          if (!string.IsNullOrEmpty(_etFrom.Text))
          {
            // An end date before the start is rejected with an alert. The same date as the start
            // is accepted, because only a strictly greater start is refused. On rejection the
            // field is emptied and Question.Value keeps only the start, as shown.
            if (DateTime.ParseExact(_etFrom.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture) > args.Date)
            {
              _etTo.Text = string.Empty;
              SetValue();
              Prompt.Alert("End date should be greater than start date", null, "Validation Error", "OK");
              return;
            }
          }
          _etActive.Text = args.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
        SetValue();
      }, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);

      PopulateControl();
    }

    private void SetValue()
    {
      // For example, 05/03/2024 and 10/03/2024 give "05/03/2024|-|10/03/2024", and with no end
      // date the value is "05/03/2024|-|".
      Question.Value = _etFrom.Text + "|-|" + _etTo.Text;
      CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
    }
    public override void Update(QuestionDto question)
    {
      base.Update(question);
      ClearItems();
      PopulateControl();
    }
    protected override void PopulateControl()
    {
      base.PopulateControl();
      if (IsReview)
      {
        _etFrom.Enabled = false;
        _etTo.Enabled = false;
        if (!string.IsNullOrEmpty(Question.Value))
        {
          // RemoveEmptyEntries drops the empty part after the separator, so "05/03/2024|-|" gives
          // one entry and To is shown empty.
          List<string> dates = new List<string>(Question.Value.Split(new string[] { "|-|" }, StringSplitOptions.RemoveEmptyEntries));
          if (dates.Count > 0)
          {
            _etFrom.Text = dates[0];

            if (dates.Count > 1)
              _etTo.Text = dates[1];
            else
              _etTo.Text = string.Empty;
          }
          else
          {
            _etTo.Text = string.Empty;
            _etFrom.Text = string.Empty;
          }
        }
        else
        {
          _etTo.Text = string.Empty;
          _etFrom.Text = string.Empty;
        }
      }
      else
      {
        // Blocking focus keeps the keyboard closed and lets a tap reach the Click handler that
        // opens the picker.
        _etFrom.Focusable = false;
        _etTo.Focusable = false;

        // To starts locked while it holds no date. The From TextChanged handler, or a stored value
        // below, unlocks it.
        if (string.IsNullOrEmpty(_etTo.Text))
        {
          _etTo.Enabled = false;
        }

        // An empty value leaves both fields as they are, which is why Update runs ClearItems
        // first.
        if (!string.IsNullOrEmpty(Question.Value))
        {
          List<string> dates = new List<string>(Question.Value.Split(new string[] { "|-|" }, StringSplitOptions.RemoveEmptyEntries));

          if (dates.Count > 0)
          {
            _etFrom.Text = dates[0];
            _etTo.Enabled = true;

            if (dates.Count > 1)
              _etTo.Text = dates[1];
            else
              _etTo.Text = string.Empty;
          }
          else
          {
            _etTo.Text = string.Empty;
            _etFrom.Text = string.Empty;
            _etTo.Enabled = false;
          }
        }
      }
    }

    private void ClearItems()
    {
      // Update uses this reset so that a question with no value does not keep the previous dates.
      // To is locked again until From is picked.
      _etTo.Text = string.Empty;
      _etFrom.Text = string.Empty;
      _etTo.Enabled = false;
    }
  }
}
