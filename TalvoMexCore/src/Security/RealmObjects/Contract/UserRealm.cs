/*
 * Two Realm object types for users: UserRealm with Id, UserName and Value, and a fuller User with
 * name, contact, password and profile fields. Every property takes one of two branches. When the
 * instance is managed, it reads and writes through Realm accessors keyed by the property name.
 * When it is not, it uses a private backing field and raises PropertyChanged. The nested
 * RealmHelper, named by the Woven attribute, creates blank instances, copies the backing values
 * through the property setters and reports the Id primary key.
 */
using Realms;
using Realms.Weaving;
using System;
using System.Reflection;

namespace TalvoMex.Core.Security.RealmObjects.Contract
{
    /// <summary>
    /// Preserve with AllMembers keeps every member, including the private helper, from being
    /// stripped by the linker.
    /// </summary>
    [Woven(typeof(UserRealm.RealmHelper))]
    [Preserve(AllMembers = true, Conditional = false)]
    public class UserRealm : RealmObject, IReflectableType
    {
        /// <summary>
        /// These fields hold values only while the object is unmanaged. Managed setters do not
        /// touch them, so after an object becomes managed they keep whatever they last held.
        /// </summary>
        private string _idBacking;
        private string _userNameBacking;
        private string _valueBacking;

        [Preserve]
        [PrimaryKey]
        [WovenProperty]
        public string Id
        {
            // When IsManaged is true, the value is read from Realm under the name "Id"; otherwise
            // the private field is returned.
            get
            {
                if (IsManaged)
                    return GetStringValue("Id");
                else
                    return _idBacking;
            }
            set
            {
                // The primary key is written with SetStringValueUnique, while the other string
                // properties use SetStringValue.
                if (IsManaged)
                    SetStringValueUnique("Id", value);
                else
                {
                    _idBacking = value;
                    // An unmanaged write updates the field and raises PropertyChanged under the
                    // same name used for the Realm accessor.
                    RaisePropertyChanged("Id");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string UserName
        {
            get
            {
                // The "UserName" string must stay equal to the property name, since the stored
                // value is looked up by it.
                if (IsManaged)
                    return GetStringValue("UserName");
                else
                    return _userNameBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("UserName", value);
                else
                {
                    _userNameBacking = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string Value
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("Value");
                else
                    return _valueBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("Value", value);
                else
                {
                    _valueBacking = value;
                    RaisePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// The parameterless constructor is what CreateInstance calls; a new instance starts
        /// unmanaged with all three fields null.
        /// </summary>
        [Preserve]
        public UserRealm()
        {
        }

        /// <summary>
        /// Implements IReflectableType by returning the TypeInfo that Realm's TypeInfoHelper gives
        /// for UserRealm.
        /// </summary>
        public TypeInfo GetTypeInfo()
        {
            return TypeInfoHelper.GetInfo<UserRealm>();
        }

        /// <summary>
        /// Private helper that Realm reaches only through the Woven attribute on the class.
        /// </summary>
        private class RealmHelper : IRealmObjectHelper
        {
            [Preserve]
            public RealmHelper()
            {
            }

            /// <summary>
            /// Returns a blank, unmanaged UserRealm for Realm to fill.
            /// </summary>
            public RealmObject CreateInstance()
            {
                return new UserRealm();
            }

            /// <summary>
            /// Each assignment goes through a property setter. When the instance is managed, that
            /// stores the backing value in Realm. Id is not copied here.
            /// </summary>
            [Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
                var userRealm = (UserRealm)instance;
                // With skipDefaults false, every field is written. With it true, a field still
                // null is skipped: an unset UserName is not written, while a Value of "x" still
                // is.
                if (!skipDefaults || userRealm._userNameBacking != null)
                    userRealm.UserName = userRealm._userNameBacking;
                if (!skipDefaults || userRealm._valueBacking != null)
                    userRealm.Value = userRealm._valueBacking;
            }

            /// <summary>
            /// Always reports success and hands back the current Id, which is null if Id was never
            /// set.
            /// </summary>
            [Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                var userRealm = (UserRealm)instance;
                value = userRealm.Id;
                return true;
            }
        }
    }

    /// <summary>
    /// Realm user with string primary key Id, several string fields, a nullable DateTimeOffset Dob,
    /// a nullable int Gender and a non-nullable int Status.
    /// </summary>
    [Preserve(AllMembers = true, Conditional = false)]
    [Woven(typeof(User.RealmHelper))]
    public class User : RealmObject, IReflectableType
    {
        /// <summary>
        /// Unmanaged storage for each property. _dobBacking and _genderBacking can be null, while
        /// _statusBacking starts at 0; CopyToRealm treats each of these cases differently.
        /// </summary>
        private string _idBacking;
        private string _firstNameBacking;
        private string _lastNameBacking;
        private string _emailBacking;
        private string _passwordBacking;
        private DateTimeOffset? _dobBacking;
        private string _phoneNoBacking;
        private int? _genderBacking;
        private int _statusBacking;
        private string _pictureBacking;
        private string _extensionBacking;

        [Preserve]
        [PrimaryKey]
        [WovenProperty]
        public string Id
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("Id");
                else
                    return _idBacking;
            }
            set
            {
                // As in UserRealm, the key is written with SetStringValueUnique when managed.
                if (IsManaged)
                    SetStringValueUnique("Id", value);
                else
                {
                    _idBacking = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string FirstName
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("FirstName");
                else
                    return _firstNameBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("FirstName", value);
                else
                {
                    _firstNameBacking = value;
                    RaisePropertyChanged("FirstName");
                }
            }
        }

        [WovenProperty]
        [Preserve]
        public string LastName
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("LastName");
                else
                    return _lastNameBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("LastName", value);
                else
                {
                    _lastNameBacking = value;
                    RaisePropertyChanged("LastName");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string Email
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("Email");
                else
                    return _emailBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("Email", value);
                else
                {
                    _emailBacking = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public string Password
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("Password");
                else
                    return _passwordBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("Password", value);
                else
                {
                    _passwordBacking = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? Dob
        {
            get
            {
                // Managed reads use the nullable DateTimeOffset accessor, so a stored null comes
                // back as null.
                if (IsManaged)
                    return GetNullableDateTimeOffsetValue("Dob");
                else
                    return _dobBacking;
            }
            set
            {
                if (IsManaged)
                    SetNullableDateTimeOffsetValue("Dob", value);
                else
                {
                    _dobBacking = value;
                    RaisePropertyChanged("Dob");
                }
            }
        }

        [WovenProperty]
        [Preserve]
        public string PhoneNo
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("PhoneNo");
                else
                    return _phoneNoBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("PhoneNo", value);
                else
                {
                    _phoneNoBacking = value;
                    RaisePropertyChanged("PhoneNo");
                }
            }
        }

        [Preserve]
        [WovenProperty]
        public int? Gender
        {
            get
            {
                // Gender is stored as a nullable RealmInteger<int>. The casts convert it to and
                // from int?, and a null stays null in both directions.
                if (IsManaged)
                    return (int?)GetNullableRealmIntegerValue<int>("Gender");
                else
                    return _genderBacking;
            }
            set
            {
                if (IsManaged)
                    SetNullableRealmIntegerValue<int>("Gender", (RealmInteger<int>?)value);
                else
                {
                    _genderBacking = value;
                    RaisePropertyChanged("Gender");
                }
            }
        }

        [WovenProperty]
        [Preserve]
        public int Status
        {
            get
            {
                // Status cannot be null, so an unmanaged instance reports 0 until it is set.
                if (IsManaged)
                    return (int)GetRealmIntegerValue<int>("Status");
                else
                    return _statusBacking;
            }
            set
            {
                if (IsManaged)
                    SetRealmIntegerValue<int>("Status", value);
                else
                {
                    _statusBacking = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        [WovenProperty]
        [Preserve]
        public string Picture
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("Picture");
                else
                    return _pictureBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("Picture", value);
                else
                {
                    _pictureBacking = value;
                    RaisePropertyChanged("Picture");
                }
            }
        }

        [WovenProperty]
        [Preserve]
        public string Extension
        {
            get
            {
                if (IsManaged)
                    return GetStringValue("Extension");
                else
                    return _extensionBacking;
            }
            set
            {
                if (IsManaged)
                    SetStringValue("Extension", value);
                else
                {
                    _extensionBacking = value;
                    RaisePropertyChanged("Extension");
                }
            }
        }

        /// <summary>
        /// A new User starts unmanaged, with all references null, Dob and Gender null, and Status
        /// 0.
        /// </summary>
        [Preserve]
        public User()
        {
        }

        /// <summary>
        /// Returns the TypeInfo that Realm's TypeInfoHelper gives for User.
        /// </summary>
        public TypeInfo GetTypeInfo()
        {
            return TypeInfoHelper.GetInfo<User>();
        }

        private class RealmHelper : IRealmObjectHelper
        {
            [Preserve]
            public RealmHelper()
            {
            }

            /// <summary>
            /// Returns a blank, unmanaged User for Realm to fill.
            /// </summary>
            public RealmObject CreateInstance()
            {
                return new User();
            }

            /// <summary>
            /// Uses the same copy rules as the UserRealm helper, applied to every property except
            /// Id. Under skipDefaults, null strings are skipped.
            /// </summary>
            [Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
                var user = (User)instance;
                if (!skipDefaults || user._firstNameBacking != null)
                    user.FirstName = user._firstNameBacking;
                if (!skipDefaults || user._lastNameBacking != null)
                    user.LastName = user._lastNameBacking;
                if (!skipDefaults || user._emailBacking != null)
                    user.Email = user._emailBacking;
                if (!skipDefaults || user._passwordBacking != null)
                    user.Password = user._passwordBacking;
                // Dob is written regardless of skipDefaults, so a null _dobBacking always writes
                // null.
                user.Dob = user._dobBacking;
                if (!skipDefaults || user._phoneNoBacking != null)
                    user.PhoneNo = user._phoneNoBacking;
                // Gender is also written regardless of skipDefaults, so an unset gender is stored
                // as null.
                user.Gender = user._genderBacking;
                // For Status the default tested is 0, not null. With skipDefaults true, a status
                // of 0 is not written, while a status of 2 is.
                if (!skipDefaults || user._statusBacking != 0)
                    user.Status = user._statusBacking;
                if (!skipDefaults || user._pictureBacking != null)
                    user.Picture = user._pictureBacking;
                if (!skipDefaults || user._extensionBacking != null)
                    user.Extension = user._extensionBacking;
            }

            [Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                // Always reports success with the current Id, which may be null.
                var user = (User)instance;
                value = user.Id;
                return true;
            }
        }
    }

}
