namespace TalvoMex.Core.Home.Contract.Dto
{
    /// <summary>
    /// What a banner links to (LinkId or LinkUrl); the code names no value.
    /// </summary>
    public enum BannerLinkType
    {
    }
}
