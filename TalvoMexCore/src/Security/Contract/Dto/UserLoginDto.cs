using Calnetro.Core.CommonBusiness.Contract.Dto;

namespace TalvoMex.Core.Security.Contract.Dto
{
    /// <summary>
    /// Login request carrying credentials, push token, device details and an optional one-time
    /// code.
    /// </summary>
    public class LoginDto
    {
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets hash the password.
        /// </summary>
        public string PasswordHash { get; set; }

        /// <summary>
        /// Gets or sets the FCM Token.
        /// </summary>
        public string FcmToken { get; set; }

        public UserDto User { get; set; }

        public AlneliaDeviceInfoDto DeviceInfo { get; set; }

        public bool IsAdminToolLogin { get; set; }

        public string Otp { get; set; }
    }


    /// <summary>
    /// Outcome of a login attempt with token and user.
    /// </summary>
    public class LoginResultDto
    {
        public LoginResultDto()
        {

        }

        /// <summary>
        /// Derived from Status; only ResultStatus.OK counts as authorized.
        /// </summary>
        public bool IsAuthorized
        {
            get { return Status == ResultStatus.OK; }
        }

        public ResultStatus Status { get; set; }

        public string Token { get; set; }

        public UserDto User { get; set; }
    }
}
