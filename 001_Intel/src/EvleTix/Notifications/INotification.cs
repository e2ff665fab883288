namespace EvleTix.Notifications
{
    /// <summary>
    /// Read-only view that presenters and policies receive; Level drives time suppression.
    /// </summary>
    public interface INotification
    {
        string Title { get; }

        string Message { get; }

        NotificationLevel Level { get; }
    }
}
