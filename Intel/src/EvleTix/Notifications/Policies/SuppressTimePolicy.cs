/*
 * Throttles notifications per level: one passes only if no notification of its level passed within
 * that level's window. Both tables are static and shared by every instance, and a passing check
 * also records the time, so being checked counts as being shown.
 */
using System;
using System.Collections.Generic;

namespace EvleTix.Notifications.Policies
{
    internal class SuppressTimePolicy : NotificationPolicy<Notification>
    {
        private static readonly Dictionary<NotificationLevel, DateTime> _lastShowed;
        private static readonly Dictionary<NotificationLevel, TimeSpan> _suppressTime;
        
        static SuppressTimePolicy()
        {
            _lastShowed = new Dictionary<NotificationLevel, DateTime>();

            _suppressTime = new Dictionary<NotificationLevel, TimeSpan>();
            // Every level first gets a 10-second window, so the lookup below finds a value for any
            // enum member; the next lines override four of them.
            foreach (NotificationLevel level in Enum.GetValues(typeof(NotificationLevel)))
            {
                _suppressTime[level] = TimeSpan.FromSeconds(10);
            }

            _suppressTime[NotificationLevel.Verbose] = TimeSpan.FromHours(6);
            _suppressTime[NotificationLevel.Info] = TimeSpan.FromHours(6);
            _suppressTime[NotificationLevel.Warning] = TimeSpan.FromHours(2);
            _suppressTime[NotificationLevel.Error] = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SuppressTimePolicy() : base(Policy)
        {
        }

        /// <summary>
        /// Allows only one notification per level in the last interval. 
        /// Except for XXXImmediately notificationi option.
        /// Should not require a mutex, as all the function is executed on a quazi-GUI thread.
        /// </summary>
        private static bool Policy(Notification notification)
        {
            if (notification.Level == NotificationLevel.WarningImmediately || notification.Level == NotificationLevel.ErrorImmediately)
                return true;

            bool showPolicyAnswer = true;
            DateTime now = DateTime.Now;

            // Example: a Warning passed at time t; another at t+1h gives 1h < 2h and is rejected
            // without touching the timestamp, while one at t+2h gives exactly 2h, which is not
            // less, and passes.
            if (_lastShowed.ContainsKey(notification.Level) && now - _lastShowed[notification.Level] < _suppressTime[notification.Level])
            {
                showPolicyAnswer = false;
            }

            // Only passing notifications reset the window, so a stream of rejected ones cannot
            // keep a level suppressed forever.
            if (showPolicyAnswer) _lastShowed[notification.Level] = now;

            return showPolicyAnswer;
        }
    }
}
