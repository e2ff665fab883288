/*
 * Policy whose answer ignores the notification and returns a flag set at construction or later, so
 * a presenter can be switched off and on at runtime; it defaults to showing.
 */
namespace EvleTix.Notifications.Policies
{
    internal class SwitchedPolicy : INotificationPolicy
    {
        public bool PolicyAnswer { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SwitchedPolicy(bool initialValue = true)
        {
            PolicyAnswer = initialValue;
        }

        /// <summary>
        /// Checks policy
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        public bool ShouldShow(INotification notification) => PolicyAnswer;
    }
}
