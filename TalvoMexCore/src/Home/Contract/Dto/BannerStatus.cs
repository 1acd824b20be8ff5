namespace TalvoMex.Core.Home.Contract.Dto
{
    /// <summary>
    /// Status of a banner; the code names no value.
    /// </summary>
    public enum BannerStatus
    {
    }
}
