/*
 * Mutable INotification whose settable properties let subclasses and callers fill in each
 * notification.
 */
namespace EvleTix.Notifications
{
    public class Notification : INotification
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public NotificationLevel Level { get; set; }
    }
}
