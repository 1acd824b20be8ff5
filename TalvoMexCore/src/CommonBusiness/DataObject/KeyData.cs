/*
 * Realm-stored key and value pair, looked up by its primary key Key.
 */
using Realms;

namespace TalvoMex.Core.CommonBusiness.DataObject
{
    public class KeyData : RealmObject
    {
        [PrimaryKey]
        public virtual string Key { get; set; }

        public virtual string Value { get; set; }
    }
}
