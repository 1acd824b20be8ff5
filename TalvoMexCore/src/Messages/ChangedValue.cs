namespace TalvoMex.Core.Messages
{
    /// <summary>
    /// Which setting a ValueUpdatedMessage reports as changed.
    /// </summary>
    public enum ChangedValue
    {
        Password = 0,
        Pin = 1,
        Language = 2
    }
}
