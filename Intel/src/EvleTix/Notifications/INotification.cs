namespace EvleTix.Notifications
{
    /// <summary>
    /// Content and severity of a message shown to the user.
    /// Read-only view that presenters and policies receive; Level drives time suppression.
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// Used to determine if should be displayed
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Used when showing notification form
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Used to categorize notification
        /// </summary>
        NotificationLevel Level { get; }
    }
}
