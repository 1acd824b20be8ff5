/*
 * Stores any value in Realm as a JSON string under a string key, one KeyData row per key. Save
 * serializes with Newtonsoft.Json and inserts or replaces the row, Find reads the row back and
 * deserializes it to the requested type, and Delete removes it. Each method opens its own Realm
 * instance from the one configuration built in the constructor. Every method catches any
 * exception: Find then returns default(T), and Save and Delete return false. So callers cannot
 * tell a missing key from a read failure.
 */
using Newtonsoft.Json;
using System;
using Realms;
using TalvoMex.Core.CommonBusiness.DataObject;
using TalvoMex.Core.ViewModels.Common;

namespace TalvoMex.Core.CommonBusiness
{
    public class KeyDataService : IKeyDataService
    {
        private RealmConfiguration _realmConfiguration;

        public KeyDataService()
        {
            // The schema version comes from BaseViewModel.RealmSchemaVersion, so this store opens
            // the same Realm schema as the rest of the app.
            _realmConfiguration = new RealmConfiguration { SchemaVersion = BaseViewModel.RealmSchemaVersion };
        }

        public T Find<T>(string key)
        {
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                var obj = realm.Find<KeyData>(key);
                if (obj == null)
                    return default(T);

                // If the stored JSON does not fit T, deserialization throws and the catch below
                // returns default(T), the same result as a missing key.
                return JsonConvert.DeserializeObject<T>(obj.Value);
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }

        public bool Delete(string key)
        {
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                var obj = realm.Find<KeyData>(key);
                // A missing key gives false, and no write transaction is opened.
                if (obj == null)
                    return false;

                realm.Write(() =>
                {
                    realm.Remove(obj);
                });

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool Save<T>(string key, T value)
        {
            try
            {
                var realm = Realm.GetInstance(_realmConfiguration);
                // Serialization runs before the write transaction starts, so a value that cannot
                // be serialized returns false without beginning a write.
                var val = JsonConvert.SerializeObject(value);
                var obj = realm.Find<KeyData>(key);
                realm.Write(() =>
                {
                    if (obj == null)
                    {
                        obj = new KeyData();
                        obj.Key = key;
                    }

                    // Value is set inside Write because an existing row is a managed Realm object
                    // and can only be changed within a transaction.
                    obj.Value = val;
                    // Passing true makes Add update the row with the same primary key, so saving
                    // an existing key replaces its value instead of throwing on a duplicate.
                    realm.Add(obj, true);
                });

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
