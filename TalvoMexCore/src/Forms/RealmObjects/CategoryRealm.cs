/*
 * Realm record for one category within a tenant, holding a string Value.
 */
using Realms;

namespace TalvoMex.Core.Forms.RealmObjects
{
    public class CategoryRealm : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string TenantId { get; set; }
        public string Value { get; set; }
    }
}
