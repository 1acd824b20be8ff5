/*
 * Realm record for one assessment entry, keyed by a string Id, with string category, assessment
 * and user ids, sync and incomplete flags, and a string Value.
 */
using Realms;

namespace TalvoMex.Core.Forms.RealmObjects
{
    public class AssessmentEntryRealm : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string CategoryId { get; set; }
        public string AssessmentId { get; set; }
        public string UserId { get; set; }
        public bool IsSynced { get; set; }
        public bool IsIncomplete { get; set; }
        public string Value { get; set; }
    }
}
