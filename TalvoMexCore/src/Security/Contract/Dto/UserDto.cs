/*
 * Carries a user's profile, credentials, permissions, tenant, group and role memberships and image
 * data, plus UserLevelDto holding an Id, Name, RoleId and int Level. Most members are plain
 * auto-properties; the only logic sits in the constructor default and in the derived FileName,
 * Name and ToString members.
 */
using System;
using System.Collections.Generic;
using Calnetro.Core.CommonBusiness.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;
using Newtonsoft.Json;

namespace TalvoMex.Core.Security.Contract.Dto
{
	public class UserDto{

		/// <summary>
		/// SendMail is the only member given a non-default starting value.
		/// </summary>
		public UserDto ()
		{
			this.SendMail = true;
		}
		#region properties

		public int Id {
			get;
			set;
		}
		public String FirstName {
			get;
			set;
		}

		public String LastName {
			get;
			set;
		}

		public String Email {
			get;
			set;
		}
		public int? Gender {
			get;
			set;
		}

		public DateTime? Dob {
			get;
			set;
		}

		public String Password {
			get;
			set;

		}
        public String PasswordHash{
            get;
            set;
        }
			
		public String Pin {
			get;
			set;

		}

		public String PinHash { get; set; }

		public String PhoneNo {
			get;
			set;
		}






		public UserStatus Status {
			get;
			set;
		}

		public UserPermissionDto Permissions {
			get;
			set;
		}

		public List<TenantDto> Tenants {
			get;
			set;
		}


		public List<GroupDto> Groups {
			get;
			set;
		}


		public List<RoleDto> Roles {
			get;
			set;
		}


		public List<String> EmailList {

			get;
			set;
		}

		public String Picture {

			get;
			set;

		}

		public String Extension {
			get;
			set;
		}

		public string ProfileImageUrl {
			get;
			set;
		}

		public ExtensionType ExtensionType {

			get;
			set;

		}

		public List<UserEmailDto> UserEmails {

			get;
			set;
		}

		public Byte[] Bytes {
			get;
			set;

		}
		public Boolean SendMail {
			get;
			set;

		}

		public bool Selected {
			get;
			set;
		}
		public string FcmToken {

			get;
			set;

		}
		public Guid PasswordCode {
			get;
			set;
		}


		public string GroupName {
			get;
			set;
		}
		public string RoleName {
			get;
			set;
		}
		public int RoleId{
			get;
			set;
		}

		public RoleDto Role {
			get;
			set;
		}


		public int? ParentId {
			get;
			set;

		}
		public String ParentName {
			get;
			set;
		}

		/// <summary>
		/// Builds the name from Id and ExtensionType: Id 42 with Jpg gives "42.jpg", while any
		/// other ExtensionType leaves a bare dot, "42.". JsonIgnore keeps it out of Newtonsoft.Json
		/// output.
		/// </summary>
		[JsonIgnore]
		public string FileName {
			get{
				var extension = ".";
				if (ExtensionType == ExtensionType.Jpg)
					extension += "jpg";
				return Id.ToString() + extension;

			}

		}

        public bool IsNewUser{
            get;
            set;
        }
		#endregion
		#region methods
        /// <summary>
        /// Joins the two names with one space only when both are non-empty; otherwise it returns
        /// whichever one is set, or an empty string. For FirstName "X" and LastName null it returns
        /// "X".
        /// </summary>
        public string Name{
            get{
                if (!string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName)){
                    return FirstName + " " + LastName;
                }
                else if (!string.IsNullOrEmpty(FirstName)){
                    return FirstName;
                }
                else if (!string.IsNullOrEmpty(LastName)){
                    return LastName;
                }
                return "";
            }
        }
		/// <summary>
		/// Unlike Name, always joins both parts with a space, so FirstName "X" with LastName null
		/// gives "X " and two nulls give a single space.
		/// </summary>
		public override string ToString()
		{
			return FirstName + " " +LastName;
		}

        public string Location{
            get;
            set;    
        }

		#endregion

	}

	public class UserLevelDto
	{
		#region Properties

		public Guid Id { get; set; }
		public string Name { get; set; }

		public Guid RoleId { get; set; }

		public int Level { get; set; }

		#endregion

		#region Methods

		#endregion
	}
}
