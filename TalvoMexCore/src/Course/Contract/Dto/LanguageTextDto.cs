/*
 * One translated text for an object, keyed by language, object id and object type.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class LanguageTextDto
    {
        public int Id { get; set; }

        public int LanguageId { get; set; }

        public int ObjectId { get; set; }

        public LanguageObjectType ObjectType { get; set; }

        public string Text { get; set; }
    }
}
