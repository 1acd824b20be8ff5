/*
 * Stores and loads users in a local Realm database, keeping each user as a JSON-serialized UserDto
 * whose stored user name is its phone number. SaveUser inserts or replaces the record keyed by the
 * user's id, and GetUser finds a record by user name and deserializes it. Both methods open Realm
 * with the configuration built in the constructor.
 */
using System;
using System.Linq;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using Realms;
using TalvoMex.Core.Security.RealmObjects.Contract;
using Calnetro.Core.Core.Dto;
using Newtonsoft.Json;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;

namespace TalvoMex.Core.Security
{
    public class UserService : IUserService
    {
        private RealmConfiguration _realmConfiguration;

        public IKeyDataService KeyDataService { get; set; }
        public UserService()
        {
            // A null path selects Realm's default database file, and the schema version comes from
            // BaseViewModel.RealmSchemaVersion.
            _realmConfiguration = new RealmConfiguration(null) { SchemaVersion = BaseViewModel.RealmSchemaVersion };
        }
        
        public ActionResultDto<UserDto> GetUser(UserSearchDto search)
        {
            Realm realm = Realm.GetInstance(_realmConfiguration);
            ActionResultDto<UserDto> result = new ActionResultDto<UserDto>();
            try
            {
                var phoneNo = search.UserName.ToString();
                // SaveUser stores PhoneNo as UserName, so the search value must be a phone number.
                // If several records match, SingleOrDefault throws and the result comes back
                // without Data.
                var user = realm.All<UserRealm>().SingleOrDefault(x => x.UserName == phoneNo);
                if (user != null)
                {
                    var userVal = JsonConvert.DeserializeObject<UserDto>(user.Value);
                    result.Data = userVal;
                    result.IsValid = true;
                }
                else
                {
                    result.IsValid = false;
                }
            }
            catch (Exception)
            { }
            return result;
        }

        public ActionResultDto SaveUser(UserDto user)
        {
            ActionResultDto result = new ActionResultDto();
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                // Id is the lookup key as a string. A missing record gets a new unmanaged object,
                // which Add with update: true then inserts or overwrites.
                var realmUser = realm.Find<UserRealm>(user.Id.ToString());
                if (realmUser == null)
                {
                    realmUser = new UserRealm { Id = user.Id.ToString() };
                }
                realm.Write(() =>
                {
                    // Changes to a record that Realm already manages are allowed only inside a
                    // write transaction, so these assignments stay within Write.
                    realmUser.UserName = user.PhoneNo;
                    realmUser.Value = JsonConvert.SerializeObject(user);
                    realm.Add(realmUser, update: true);
                });
                result.IsValid = true;
            }
            catch(Exception ex)
            {
                ExceptionHandler.HandleException(ex, null, true);
            }

            return result;
        }
    }
}
