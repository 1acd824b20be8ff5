/*
 * Realm record for one assessment in one language and category, keyed by a string Id and holding a
 * string Value.
 */
using Realms;

namespace TalvoMex.Core.Forms.RealmObjects
{
    public class AssessmentRealm : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string AssessmentId { get; set; }
        public string LanguageId { get; set; }
        public string CategoryId { get; set; }
        public string Value { get; set; }
    }
}
