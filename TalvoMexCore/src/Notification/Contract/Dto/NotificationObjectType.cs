namespace TalvoMex.Core.Notification.Contract.Dto
{
    /// <summary>
    /// Kind of object a notification is about; the code names no value.
    /// </summary>
    public enum NotificationObjectType
    {
    }
}
