namespace EvleTix.Notifications
{
    /// <summary>
    /// There should be only one notificetion of same type so configuration can change ticks for display or for ignore notification
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// One notification exists per type, so settings can enable or suppress each type
        /// separately.
        /// </summary>
        PinningNotActiveWarning,
        PinningGeneralWarning,
        PinningGeneralError,
        Cache90PercentWarning,
        Cache100PercentWaring
    }
}
