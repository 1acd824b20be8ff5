namespace TalvoMex.Core.Security.Contract.Dto
{
    /// <summary>
    /// File type of a user's picture.
    /// </summary>
    public enum ExtensionType
    {
        Jpg = 0
    }
}
