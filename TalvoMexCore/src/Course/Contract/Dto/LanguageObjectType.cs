namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// What a language text labels; FormsService reads type 0 as category names.
    /// </summary>
    public enum LanguageObjectType
    {
        Category = 0
    }
}
