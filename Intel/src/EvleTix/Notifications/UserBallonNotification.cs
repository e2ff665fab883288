/*
 * Ready-made notifications with a fixed product title: one constructor takes a free-form message
 * and level, the other maps a NotificationType to a stock message and level. The chosen level
 * decides how SuppressTimePolicy throttles the notification.
 */
using System;

namespace EvleTix.Notifications
{
    public class UserBallonNotification : Notification
    {
        /// <summary>
        /// Constructor for notification with individual message. Recommended for ad hoc notifications.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="level"></param>
        public UserBallonNotification(string message, NotificationLevel level)
        {
            // Fixed for every notification; Message and Level come from the arguments unchanged.
            Title = "Intel Calnotor(tm) Memory Pinning";
            this.Message = message;
            this.Level = level;
        }

        /// <summary>
        /// Constructor for notification with prepared type. Centralises notification type defintion.
        /// </summary>
        /// <param name="type"></param>
        public UserBallonNotification(NotificationType type)
        {
            Title = "Intel Calnotor(tm) Memory Pinning";
            // SuppressTimePolicy throttles the warning types to one per two hours and general
            // errors to one per second.
            switch (type)
            {
                case NotificationType.PinningNotActiveWarning:
                    {
                        Message = "Pinning functionality is not available.";
                        Level = NotificationLevel.Warning;
                        break;
                    }
                case NotificationType.PinningGeneralWarning:
                    {
                        Message = "Pinning warning";
                        Level = NotificationLevel.Warning;
                        break;
                    }
                case NotificationType.PinningGeneralError:
                    {
                        Message = "Pinninge error";
                        Level = NotificationLevel.Error;
                        break;
                    }
                case NotificationType.Cache90PercentWarning:
                    {
                        Message = "Cache full in 90%";
                        // The cache types use Immediately levels, so SuppressTimePolicy always
                        // lets them through, even back to back.
                        Level = NotificationLevel.WarningImmediately;
                        break;
                    }
                case NotificationType.Cache100PercentWaring:
                    {
                        Message = "Cache full in 100%";
                        Level = NotificationLevel.ErrorImmediately;
                        break;
                    }
                // Any type not listed here becomes an Error-level notification with a generic
                // message, so it is throttled like PinningGeneralError.
                default:
                    {
                        Message = "Internal error";
                        Level = NotificationLevel.Error;
                        break;
                    }
            }
        }
    }
}
