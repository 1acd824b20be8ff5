#pragma warning disable 1591

namespace TalvoMex.Droid
{
    /// <summary>
    /// Resource ids of the app's Android resources (Resources/ and its values), in the form
    /// Xamarin.Android generates; numbered per type the way aapt does.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        static Resource()
        {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public partial class Attribute
        {
            public static int fontPath = 2130771968;

            static Attribute()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Attribute()
            {
            }
        }

        public partial class Color
        {
            public static int _primary = 2131099648;
            public static int _primary1 = 2131099649;
            public static int black = 2131099650;
            public static int blackSecondary = 2131099651;
            public static int border_color_black = 2131099652;
            public static int checkbox_tint = 2131099653;
            public static int color_external_panel = 2131099654;
            public static int color_main_white = 2131099655;
            public static int color_secondary_blocker = 2131099656;
            public static int color_text_grey = 2131099657;
            public static int color_text_grey_dark = 2131099658;
            public static int colorAccent = 2131099659;
            public static int colorErrorRed = 2131099660;
            public static int colorPrimary = 2131099661;
            public static int colorPrimaryDark = 2131099662;
            public static int colorSuccessGreen = 2131099663;
            public static int common_question_bk = 2131099664;
            public static int correct_answer = 2131099665;
            public static int correct_answer_green = 2131099666;
            public static int correctResultColor = 2131099667;
            public static int cursor_color = 2131099668;
            public static int custom_green = 2131099669;
            public static int cwf_black = 2131099670;
            public static int cwf_white = 2131099671;
            public static int dark_green = 2131099672;
            public static int darkGreen = 2131099673;
            public static int darkRed = 2131099674;
            public static int day_number_color = 2131099675;
            public static int edittext_color = 2131099676;
            public static int font_grey = 2131099677;
            public static int gray = 2131099678;
            public static int green = 2131099679;
            public static int greenAppColor = 2131099680;
            public static int grey_background = 2131099681;
            public static int incorrectResultColor = 2131099682;
            public static int MainColor = 2131099683;
            public static int mainOrange = 2131099684;
            public static int note_menu_title_color = 2131099685;
            public static int primary = 2131099686;
            public static int red = 2131099687;
            public static int redColor = 2131099688;
            public static int remote_blue = 2131099689;
            public static int review_item_default_two = 2131099690;
            public static int review_item_selected = 2131099691;
            public static int text_black = 2131099692;
            public static int white = 2131099693;
            public static int wrong_answer = 2131099694;

            static Color()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Color()
            {
            }
        }

        public partial class Drawable
        {
            public static int add_bk = 2130837504;
            public static int add_bk_error = 2130837505;
            public static int bg_border_gray_no_radius = 2130837506;
            public static int bg_border_red_no_radius = 2130837507;
            public static int border = 2130837508;
            public static int calendarIcon = 2130837509;
            public static int cancel_icon_drawable = 2130837510;
            public static int custom_round_background_blue = 2130837511;
            public static int edittext_border_control = 2130837512;
            public static int group_subheader_bg = 2130837513;
            public static int ic_arrow_back = 2130837514;
            public static int ic_arrow_down_direction = 2130837515;
            public static int ic_back_arrow_black = 2130837516;
            public static int ic_close = 2130837517;
            public static int ic_time_cancel = 2130837518;
            public static int icon_flagged = 2130837519;
            public static int icon_info = 2130837520;
            public static int RedAlert = 2130837521;
            public static int remove = 2130837522;
            public static int rounded_bonus = 2130837523;
            public static int rounded_border_convert_edittext = 2130837524;
            public static int rounded_edittext = 2130837525;
            public static int rounded_edittext3 = 2130837526;
            public static int rounded_edittext_incomplete = 2130837527;
            public static int ScanHighlightBackground = 2130837528;
            public static int spinner_bk = 2130837529;
            public static int termsandconditions_edittext_background = 2130837530;

            static Drawable()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable()
            {
            }
        }

        public partial class Id
        {
            public static int action_settings = 2131361792;
            public static int animationInitial = 2131361793;
            public static int animationRecording = 2131361794;
            public static int btn_cancel = 2131361795;
            public static int btn_delete = 2131361796;
            public static int btnBack = 2131361797;
            public static int btnDelete = 2131361798;
            public static int btnDone = 2131361799;
            public static int btnNext = 2131361800;
            public static int btnPause = 2131361801;
            public static int btnPlay = 2131361802;
            public static int btnStop = 2131361803;
            public static int cd_negative_button = 2131361804;
            public static int cd_neutral_button = 2131361805;
            public static int cd_positive_button = 2131361806;
            public static int custom_dialog_message = 2131361807;
            public static int custom_dialog_title = 2131361808;
            public static int custom_dialog_warning = 2131361809;
            public static int edit = 2131361810;
            public static int info_content = 2131361811;
            public static int ivNext = 2131361812;
            public static int ivNext1 = 2131361813;
            public static int lbl_incomplete_forms = 2131361814;
            public static int lbl_new_forms = 2131361815;
            public static int lbl_noform = 2131361816;
            public static int lblBonusScore = 2131361817;
            public static int lblExternalScore = 2131361818;
            public static int lblFinalSafetyScore = 2131361819;
            public static int lblFlaggedScore = 2131361820;
            public static int lblInternalScore = 2131361821;
            public static int lblScoreSummary = 2131361822;
            public static int lblTitleScore = 2131361823;
            public static int ll_forms = 2131361824;
            public static int ll_incomplete_forms = 2131361825;
            public static int ll_new_forms = 2131361826;
            public static int ll_no_forms = 2131361827;
            public static int llAssessmentQuestions = 2131361828;
            public static int llBengali = 2131361829;
            public static int llControlContainer = 2131361830;
            public static int llDuration = 2131361831;
            public static int llEnglish = 2131361832;
            public static int llEnterNewPassword = 2131361833;
            public static int llEnterNewPin = 2131361834;
            public static int llGroupButtons = 2131361835;
            public static int llHindi = 2131361836;
            public static int llInitial = 2131361837;
            public static int llMain = 2131361838;
            public static int llNoForms = 2131361839;
            public static int llOriya = 2131361840;
            public static int llOtpVerified = 2131361841;
            public static int llSummary = 2131361842;
            public static int llVerified = 2131361843;
            public static int llVerifySelf = 2131361844;
            public static int main_app_unlock_btn_next = 2131361845;
            public static int main_app_unlock_pinview = 2131361846;
            public static int main_app_unlock_title = 2131361847;
            public static int main_app_unlock_txt_forgot = 2131361848;
            public static int main_choose_bengali = 2131361849;
            public static int main_choose_english = 2131361850;
            public static int main_choose_hindi = 2131361851;
            public static int main_choose_oriya = 2131361852;
            public static int main_enter_password_btn_next = 2131361853;
            public static int main_enter_password_edt_password = 2131361854;
            public static int main_enter_password_title = 2131361855;
            public static int main_enter_password_tl_password = 2131361856;
            public static int main_enter_password_txt_forgot = 2131361857;
            public static int main_enter_password_txt_phone_number = 2131361858;
            public static int main_enter_pin_btn_next = 2131361859;
            public static int main_enter_pin_pinview = 2131361860;
            public static int main_enter_pin_title = 2131361861;
            public static int main_enter_user_id_btn_next = 2131361862;
            public static int main_enter_user_id_edt_userId = 2131361863;
            public static int main_enter_user_id_tl_userId = 2131361864;
            public static int main_select_language_btn_next = 2131361865;
            public static int main_select_language_container = 2131361866;
            public static int main_select_language_title = 2131361867;
            public static int pinView = 2131361868;
            public static int pinview = 2131361869;
            public static int recyclerview_assessments = 2131361870;
            public static int recyclerview_incomplete_forms = 2131361871;
            public static int recyclerview_submitted_assessments = 2131361872;
            public static int rvAssessmentQuestions = 2131361873;
            public static int rvCategories = 2131361874;
            public static int seekbar = 2131361875;
            public static int spnComplexDropDown = 2131361876;
            public static int toolbar = 2131361877;
            public static int toolbar_title = 2131361878;
            public static int txt_alert_message = 2131361879;
            public static int txt_layout = 2131361880;
            public static int txt_message = 2131361881;
            public static int txt_sub_heading = 2131361882;
            public static int txt_sync_date = 2131361883;
            public static int txt_sync_status = 2131361884;
            public static int txtAnswer = 2131361885;
            public static int txtBengali = 2131361886;
            public static int txtCurrentDuration = 2131361887;
            public static int txtEnglish = 2131361888;
            public static int txtFinalSafetyScore = 2131361889;
            public static int txtForgotPassword = 2131361890;
            public static int txtGroupCount = 2131361891;
            public static int txtGroupName = 2131361892;
            public static int txtHindi = 2131361893;
            public static int txtInCorrectPassword = 2131361894;
            public static int txtLabel = 2131361895;
            public static int txtLanguageChanged = 2131361896;
            public static int txtNewPassword = 2131361897;
            public static int txtNewPasswordToggle = 2131361898;
            public static int txtOriya = 2131361899;
            public static int txtOtpResent = 2131361900;
            public static int txtPasswordChanged = 2131361901;
            public static int txtPasswordMistmatch = 2131361902;
            public static int txtPasswordToggle = 2131361903;
            public static int txtPinChanged = 2131361904;
            public static int txtRecording = 2131361905;
            public static int txtReEnterNewPassword = 2131361906;
            public static int txtReEnterNewPasswordToggle = 2131361907;
            public static int txtResend = 2131361908;
            public static int txtSpnHint = 2131361909;
            public static int txtSpnSelection = 2131361910;
            public static int txtTotalDuration = 2131361911;
            public static int txtUserId = 2131361912;
            public static int txtUserName = 2131361913;
            public static int txtVerifyYourSelf = 2131361914;
            public static int viewBack = 2131361915;
            public static int viewNext = 2131361916;
            public static int btnDeleteForm = 2131361917;
            public static int txtCategoryName = 2131361918;
            public static int txtCompletedPercentage = 2131361919;
            public static int txtFormTitle = 2131361920;
            public static int txtIncompleteCount = 2131361921;
            public static int txtSubmittedDate = 2131361922;
            public static int txtSyncState = 2131361923;
            public static int txtUnsentCount = 2131361924;
            public static int main_about_txt_app_name = 2131361925;
            public static int main_about_txt_version = 2131361926;
            public static int main_account_details_txt_email = 2131361927;
            public static int main_account_details_txt_name = 2131361928;
            public static int main_account_details_txt_phone_number = 2131361929;
            public static int txtAbout = 2131361930;
            public static int txtAccountDetails = 2131361931;
            public static int txtChangeLanguage = 2131361932;
            public static int txtChangePassword = 2131361933;
            public static int txtChangePin = 2131361934;
            public static int forms_edt_search = 2131361935;
            public static int forms_fl_forms = 2131361936;
            public static int forms_fl_submitted = 2131361937;
            public static int assessment_txt_title = 2131361938;
            public static int assessment_txt_completed = 2131361939;
            public static int assessment_ll_next_incomplete = 2131361940;
            public static int assessment_btn_groups = 2131361941;
            public static int assessment_btn_clear = 2131361942;
            public static int assessment_btn_save = 2131361943;
            public static int assessment_btn_submit = 2131361944;
            public static int review_fl_response = 2131361945;
            public static int review_fl_summary = 2131361946;
            public static int btnSendForm = 2131361947;
            public static int lbl_submitted_forms = 2131361948;
            public static int llSubmittedForms = 2131361949;
            public static int btnDeleteDraft = 2131361950;
            public static int cbFilterObservation = 2131361951;
            public static int cbFilterDocuments = 2131361952;
            public static int cbFilterChild = 2131361953;
            public static int cbFilterStaff = 2131361954;
            public static int cbFilterFlagged = 2131361955;
            public static int cbFilterIncomplete = 2131361956;
            public static int btnClear = 2131361957;
            public static int btnSaveDraft = 2131361958;
            public static int btnDiscard = 2131361959;
            public static int btnSubmit = 2131361960;
            public static int txtInstitutionName = 2131361961;
            public static int txtGrade = 2131361962;
            public static int btnExternalScores = 2131361963;
            public static int btnTotalScores = 2131361964;
            public static int btnFlaggedScores = 2131361965;
            public static int btnInternalScores = 2131361966;
            public static int lblScore1 = 2131361967;
            public static int lblScore2 = 2131361968;
            public static int rvScores = 2131361969;
            public static int lblSeriousProblems = 2131361970;
            public static int llSeriousProblems = 2131361971;
            public static int txtScore1 = 2131361972;
            public static int txtScore2 = 2131361973;

            static Id()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Id()
            {
            }
        }

        public partial class Layout
        {
            public static int activity_splash = 2130968576;
            public static int alert_dialog_delete_form = 2130968577;
            public static int AudioWithTextControl = 2130968578;
            public static int ChangeLanguageView = 2130968579;
            public static int ChangePasswordView = 2130968580;
            public static int ChangePinView = 2130968581;
            public static int custom_dialog = 2130968582;
            public static int CustomSpinnerItem = 2130968583;
            public static int DropDownHeaderLayout = 2130968584;
            public static int fragment_assessment_response = 2130968585;
            public static int fragment_assessment_summary = 2130968586;
            public static int fragment_forms_list = 2130968587;
            public static int fragment_submitted_forms_list = 2130968588;
            public static int fragment_submitted_forms_list_rhs = 2130968589;
            public static int HomeView = 2130968590;
            public static int info_popup = 2130968591;
            public static int item_question = 2130968592;
            public static int main_app_unlock = 2130968593;
            public static int main_enter_password = 2130968594;
            public static int main_enter_pin = 2130968595;
            public static int main_enter_user_id = 2130968596;
            public static int main_select_language = 2130968597;
            public static int no_connection = 2130968598;
            public static int SettingsView = 2130968599;
            public static int spinner_item_simple_1 = 2130968600;
            public static int VerifyOtpView = 2130968601;
            public static int item_category = 2130968602;
            public static int item_form = 2130968603;
            public static int item_incomplete_form = 2130968604;
            public static int item_rhs_submitted_form = 2130968605;
            public static int item_submitted_form = 2130968606;
            public static int main_about = 2130968607;
            public static int main_account_details = 2130968608;
            public static int FormsView = 2130968609;
            public static int AssessmentView = 2130968610;
            public static int RHSReviewAssessmentView = 2130968611;
            public static int RHSFormsView = 2130968612;
            public static int item_rhs_form = 2130968613;
            public static int item_rhs_incomplete_form = 2130968614;
            public static int RHSAssessmentView = 2130968615;
            public static int RHSSummaryView = 2130968616;
            public static int item_rhs_summary_score = 2130968617;

            static Layout()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout()
            {
            }
        }

        public partial class Menu
        {
            public static int progress_view_menu = 2131034112;

            static Menu()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Menu()
            {
            }
        }

        public partial class Style
        {
            public static int DynamicLayoutHintStyle = 2131427328;
            public static int edit = 2131427329;
            public static int EditTextTheme = 2131427330;
            public static int MyHintStyleText = 2131427331;
            public static int Theme_Splash = 2131427332;
            public static int Theme_TextInputLayout = 2131427333;

            static Style()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Style()
            {
            }
        }
    }
}
#pragma warning restore 1591
