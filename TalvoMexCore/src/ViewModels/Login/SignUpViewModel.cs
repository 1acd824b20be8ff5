/*
 * Collects sign-up data into a single UserDto, to which every field property reads and writes
 * directly. Gender is kept on the view as "", "Male" or "Female" and stored as a nullable code.
 * Sign-up first validates in two passes and publishes any errors as an error
 * BackgroundActivityMessage. It then hashes the password, clears the plain text, sends the user
 * through SecurityDelegate.Update and reports the outcome with alerts, moving to the login screen
 * only after a successful alert is dismissed.
 */
namespace TalvoMex.Core.ViewModels.Login
{
    using Acr.UserDialogs;
    using TalvoMex.Core.Security.Contract;
    using TalvoMex.Core.Security.Contract.Dto;
    using TalvoMex.Core.ViewModels.Common;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using Calnetro.Core.CommonBusiness;
    using Calnetro.Core.ExceptionHandling;
    using Calnetro.Core.Messages;
    using Calnetro.Core.Security;
    using Calnetro.Core.Core;
    using Calnetro.Core.Core.Dto;

    public class SignUpViewModel : BaseViewModel
    {
        private List<string> _genderlist;
        private UserDto _user;
        private string _confirmPassword;
        private MvxCommand _loginCommand;
        private MvxCommand _createNewChannelCommand;

        private ICalnetroPrompt Prompt { get; set; }
        private ISecurityDelegate SecurityDelegate { get; set; }
        public SignUpViewModel(ICalnetroPrompt prompt, ISecurityDelegate securityDelegate)
        {
            this.Prompt = prompt;
            // User must exist before GenderList is assigned, because that setter sets Gender,
            // which writes User.Gender.
            this.User = new UserDto();
            // The empty first entry stands for no gender, so a new form starts with User.Gender
            // null.
            this.GenderList = new List<string> { "", "Male", "Female" };
            this.SecurityDelegate = securityDelegate;
        }

        public List<string> GenderList
        {
            get { return _genderlist; }
            set
            {
                _genderlist = value;
                // Every assignment resets the selection to the first entry; First throws on an
                // empty list.
                this.Gender = _genderlist.First();
            }
        }

        /// <summary>
        /// Replacing User raises only the User notification, not those of the field properties that
        /// read through it, and a null User makes them throw.
        /// </summary>
        public UserDto User
        {
            get { return _user; }
            set { _user = value; RaisePropertyChanged(() => User); }
        }

        public string FirstName
        {
            get
            {
                return User.FirstName;
            }
            set
            {
                User.FirstName = value;
                RaisePropertyChanged(() => FirstName);
            }
        }

        public string LastName
        {
            get
            {
                return User.LastName;
            }
            set
            {
                User.LastName = value;
                RaisePropertyChanged(() => LastName);
            }
        }

        public string Password
        {
            get
            {
                return User.Password;
            }
            set
            {
                User.Password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
            }
        }

        /// <summary>
        /// Mapping: null gives "", 0 gives "Male", and any other code gives "Female".
        /// </summary>
        public string Gender
        {
            get
            {
                if (User.Gender == null)
                {
                    return "";
                }

                if (User.Gender == 0)
                {
                    return "Male";
                }
                return "Female";

            }

            set
            {
                // Any value other than "" or "Male" stores 1, including null or "male" in another
                // case.
                if (value == "")
                {
                    User.Gender = null;
                }
                else if (value == "Male")
                {
                    User.Gender = 0;
                }
                else
                {
                    User.Gender = 1;
                }
                RaisePropertyChanged(() => Gender);
            }
        }

        public DateTime DateofBirth
        {
            get
            {
                // Throws InvalidOperationException while Dob has no value.
                return User.Dob.Value;
            }
            set
            {
                User.Dob = value;
                RaisePropertyChanged(() => DateofBirth);
            }
        }

        public string MobileNumber
        {
            get
            {
                return User.PhoneNo;
            }
            set
            {
                User.PhoneNo = value;
                RaisePropertyChanged(() => MobileNumber);
            }
        }

        public string Email
        {
            get
            {
                return User.Email;
            }
            set
            {
                User.Email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        /// <summary>
        /// Two passes. The first checks required fields and password agreement. The format checks
        /// run only when the first pass is clean, because they call Trim and would throw on null.
        /// Example: empty FirstName with passwords "abc" and "abd" reports the missing first name
        /// and the mismatch, and no format errors.
        /// </summary>
        private bool Validate()
        {
            var validationErrors = new List<string>();

            if (string.IsNullOrEmpty(FirstName))
            {
                validationErrors.Add("* Please enter the First name");
            }

            if (string.IsNullOrEmpty(Email))
            {
                validationErrors.Add("* Please enter the Email address");
            }
            // The match check runs only when both passwords are present; Equals compares with case
            // and culture ignored nowhere, so "Abc" and "abc" differ.
            if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(ConfirmPassword))
            {
                if (string.IsNullOrEmpty(Password))
                {
                    validationErrors.Add("* Please enter the Password");
                }
                if (string.IsNullOrEmpty(ConfirmPassword))
                {
                    validationErrors.Add("* Please enter the Confirmation Password");
                }
            }
            else if (!Password.Equals(ConfirmPassword))
            {
                validationErrors.Add("* Passwords do not match");
            }

            if (validationErrors.Any())
            {
                var errorMessage = string.Join(Environment.NewLine, validationErrors);
                // The joined error lines travel as the message text with Error type, and sign-up
                // stops.
                Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, MessageType = Calnetro.Core.Messages.MessageType.Error, Message = errorMessage });
                return false;
            }

            if (!IsValidName(FirstName))
            {
                validationErrors.Add(" * Please enter a valid First Name");
            }

            // LastName is optional and is format-checked only when non-empty.
            if (!string.IsNullOrEmpty(LastName) && !IsValidName(LastName))
            {
                validationErrors.Add(" * Please enter a valid Last Name");
            }

            if (!IsValidEmail(Email))
            {
                validationErrors.Add(" * Please enter a valid Email Address");
            }

            if (validationErrors.Any())
            {
                var errorMessage = string.Join(Environment.NewLine, validationErrors);
                Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, MessageType = Calnetro.Core.Messages.MessageType.Error, Message = errorMessage });
                return false;
            }
            return true;
        }

        private bool IsValidName(string text)
        {
            // Letters only, after trimming. "Mary Ann" fails, and because * allows zero letters, a
            // value of only spaces trims to empty and matches.
            string regex = "^[a-zA-Z]*$";

            Match match = Regex.Match(text.Trim(), regex, RegexOptions.IgnoreCase);

            if (match.Success)
            {
                return true;
            }
            return false;
        }

        private bool IsValidEmail(string email)
        {
            string regex = @"^[a-z0-9][a-z0-9+]*([_][a-z0-9+]+)*([.][a-z0-9+]+([_][a-z0-9+]+)*)?@[a-z0-9][a-z0-9-]*\.([a-z0-9][a-z0-9-]*(\.[a-z0-9][a-z0-9-]*)*)$";

            Match match = Regex.Match(email.Trim(), regex, RegexOptions.IgnoreCase);

            if (match.Success)
            {
                return true;
            }
            return false;
        }

        private bool IsValidNumber(string number)
        {
            // Dashes and spaces are removed before matching, so "+91 98-76" becomes "+919876" and
            // matches; an empty string also matches.
            number = number.Replace("-", "");
            number = number.Replace(" ", "");
            string regex = @"^\+?\d*$";

            Match match = Regex.Match(number.Trim(), regex, RegexOptions.IgnoreCase);

            if (match.Success)
            {
                return true;
            }
            return false;
        }

        public ICommand LoginCommand
        {
            get
            {
                _loginCommand = _loginCommand ?? new MvxCommand(DoLoginCommand);
                return _loginCommand;
            }
        }

        private void DoLoginCommand()
        {
            // Closes this view model, returning to the previous screen.
            Close(this);
        }


        public ICommand SignUpCommand
        {
            get
            {
                // Unlike the other commands, a new instance is built on every access.
                return new MvxCommand(DoSignUpCommand);
            }
        }

        private void DoSignUpCommand()
        {
           
            if (Validate())
            {
                DoSignUp();
            }
        }
        /// <summary>
        /// async void, so failures are caught here rather than reaching the caller.
        /// </summary>
        private async void DoSignUp()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

            try
            {
                var cryptoProvider = Resolver.CurrentResolver.Resolve<ICryptoProvider>();
                User.Status = UserStatus.Active;
                // Hashes only a non-empty password. Setting Password to null next clears the plain
                // text from User before it is sent.
                User.PasswordHash = !string.IsNullOrEmpty(User.Password) ? cryptoProvider.ComputeHash(User.Password) : null;
                Password = null;
                var result = await SecurityDelegate.Update(User);

                // The email check comes first, so a taken email is reported whatever IsValid says.
                if (!result.IsValidEmail)
                {
                    Prompt.Alert("Email Already Exists", null, "Validation Error");
                }
                else if (result.IsValid)
                {
                    // Navigation runs in the alert's callback, only after the user dismisses it.
                    Prompt.Alert("Sign up successfull!", () =>
                    {
                        ShowViewModel<LoginViewModel>();
                    });
                }
                else
                {
                    Prompt.Alert("Sign up failed", null, "Validation Error");
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
            // Reached after the catch as well, so the indicator always clears.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        public ICommand CreateNewChannelCommand
        {
            get
            {
                _createNewChannelCommand = _createNewChannelCommand ?? new MvxCommand(DoCreateNewChannelCommand);
                return _createNewChannelCommand;
            }
        }

        private void DoCreateNewChannelCommand()
        {
        }
    }
}
