namespace EvleTix.Notifications
{
    /// <summary>
    /// Used to determine when and how it should be presented
    /// </summary>
    public enum NotificationLevel
    {
        /// <summary>
        /// Ordered from least to most urgent; the last two interrupt the context menu.
        /// </summary>
        Verbose,
        Info,
        Warning,
        Error,
        /// <summary>
        /// Shoud be displayed immediately (Context menu even is interruped, Warning Dialog shows)
        /// </summary>
        WarningImmediately,
        /// <summary>
        /// Shoud be displayed immediately (Context menu even is interruped, Error Dialog shows)
        /// </summary>
        ErrorImmediately
    }
}
