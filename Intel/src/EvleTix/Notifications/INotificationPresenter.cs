namespace EvleTix.Notifications
{
    /// <summary>
    /// Displays Notification
    /// </summary>
    interface INotificationPresenter
    {
        /// <summary>
        /// Shows the notification to the user.
        /// </summary>
        void Show(INotification notification);
    }
}
