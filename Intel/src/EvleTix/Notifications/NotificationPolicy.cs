/*
 * Adapts a predicate over one notification type into an INotificationPolicy: ShouldShow casts the
 * incoming notification to T and runs the stored predicate on it.
 */
using System;

namespace EvleTix.Notifications
{
    internal class NotificationPolicy<T> : INotificationPolicy
        where T : class, INotification
    {
        private readonly Func<T, bool> _policy;

        /// <summary>
        /// Checks policy
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        public bool ShouldShow(INotification notification)
        {
            T typedNotification = notification as T;

            // Notifications of any other type pass, so the policy can only veto T or its
            // subclasses.
            if (typedNotification == null)
                return true;

            return _policy(typedNotification);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="policy"></param>
        public NotificationPolicy(Func<T, bool> policy)
        {
            _policy = policy;
        }
    }
}
