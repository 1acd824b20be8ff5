/*
 * Realm-persisted text keyed by a string Id, linking a language id and an object id with an
 * integer object type.
 */
using Realms;

namespace TalvoMex.Core.Course.RealmObjects.Contract
{
    public class LanguageText : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string LanguageId { get; set; }
        public string ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string Text { get; set; }
    }
}
