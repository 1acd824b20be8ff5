namespace TalvoMex.Core.Home.Contract.Dto
{
    /// <summary>
    /// Kind of a banner; the code names no value.
    /// </summary>
    public enum BannerType
    {
    }
}
