/*
 * Stores one activity log entry in the Realm database, with ids kept as strings and enum values as
 * ints, while Preserve keeps all members from being stripped by the linker.
 */
using Realms;
using System;

namespace TalvoMex.Core.Activity.Realm
{
    [Preserve(AllMembers = true)]
    public class ActivityLog : RealmObject
    {
        public string UserId { get; set; }
        public string TenantId { get; set; }
        public int ClientType { get; set; }
        public string LogTypeId { get; set; }
        public int Severity { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public string Message { get; set; }
        public int? ObjectType { get; set; }
        public string ObjectId { get; set; }
    }
}
