namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// The kind of a question; it travels in JSON as its number. The core and the Android
    /// controls name some kinds differently, so the second name is an alias with the same number
    /// (e.g. DateControl = Date). The controls' names for sub-questions of an ISTitle or RHSTitle
    /// (CheckBox, RadioButton, Comment, Guide, MultipleFields, ...) are aliases too, so the
    /// core's checks (TakesUserInput, HasMultipleOptions, IsListWithOptions) cover them.
    /// </summary>
    public enum QuestionType
    {
        ShortText = 0,
        MultiLine = 1,
        WholeNumber = 2,
        Decimal = 3,
        Date = 4,
        DateRange = 5,
        Time = 6,
        Progress = 7,
        PhoneNumber = 8,
        Title = 9,
        Subtitle = 10,
        RadioButtonList = 11,
        RadioButtonListHorizontal = 12,
        RadioButtonListWithOptions = 13,
        CheckBoxList = 14,
        CheckBoxListWithOptions = 15,
        DropDown = 16,
        DropDownWithOptions = 17,
        RankingDropdown = 18,
        ISTitle = 19,
        ISGuide = 20,
        MultipleTextfield = 21,
        RHSTitle = 22,
        RHSSubTitle = 23,
        RHSBonusOld = 24,
        RHSScore = 25,
        RHSBonus = 26,
        RHSComment = 27,
        RHSInternal = 28,
        RHSExternal = 29,
        RHSProcess = 30,
        SubHorizontalSingleSelection = 31,
        SubHorizontalSingleSelectionWithAnswer = 32,
        SubMultipleSelection = 33,
        SingleCheckbox = 34,
        SingleCheckboxWithText = 35,
        PhysicalInfrastucture = 36,
        AudioWithText = 37,
        MultipleNameNumberText = 38,
        DoubleText = 39,

        // Names used by the Android controls for the same kinds.
        Text = ShortText,
        MultilineText = MultiLine,
        Descriptive = MultiLine,
        Numeric = WholeNumber,
        DecimalNumber = Decimal,
        DecimalNumeric = Decimal,
        DateControl = Date,
        TimeControl = Time,
        ProgressControl = Progress,
        TitleControl = Title,
        SubTitleControl = Subtitle,
        RadioButton = RadioButtonList,
        HorizontalRadioButtonList = RadioButtonListHorizontal,
        HorizontalRadioButton = RadioButtonListHorizontal,
        CheckboxList = CheckBoxList,
        CheckBox = CheckBoxList,
        CheckboxListWithOptions = CheckBoxListWithOptions,
        CheckBoxWithOptions = CheckBoxListWithOptions,
        DropdownWithOption = DropDownWithOptions,
        Guide = ISGuide,
        MultipleFields = MultipleTextfield,
        Comment = RHSComment,
        // The adapter gives RHSAverage the score control, which marks BonusQuestion as a bonus.
        RHSAverage = RHSBonus,
        BonusQuestion = RHSBonus,
        MultipleNameNumber = MultipleNameNumberText
    }
}
