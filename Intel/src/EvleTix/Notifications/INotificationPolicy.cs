namespace EvleTix.Notifications
{
    /// <summary>
    /// Decides if notifcation should be displayed
    /// </summary>
    interface INotificationPolicy
    {
        /// <summary>
        /// Returns true when the notification should reach the presenter.
        /// </summary>
        bool ShouldShow(INotification notification);
    }
}
