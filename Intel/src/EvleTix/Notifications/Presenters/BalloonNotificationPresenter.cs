using Intel.Calnotor.Pinning.ShellExt;
using System;
using System.Windows.Forms;

namespace EvleTix.Notifications.Presenters
{
    using System.Threading.Tasks;
    using System.Threading;
    using EvleTix.Properties;

    internal class BalloonNotificationPresenter : INotificationPresenter
    {
        /// <summary>
        /// Static, so one tray icon is shared by all presenter instances and created on the first
        /// Show.
        /// </summary>
        static NotifyIcon _nIcon;
        /// <summary>
        /// Counts the balloons shown; only the task of the latest one hides the shared icon.
        /// </summary>
        static int _lastBalloonId;
        private void CreateNotificationIcon()
        {
            _nIcon = new NotifyIcon();
            _nIcon.Icon = Resources.____pin_solid;
        }

        public void Show(INotification notification)
        {
            if(_nIcon == null) 
            {
                CreateNotificationIcon();
            }

            try
            {
                int timeoutMs = 10000;
                _nIcon.Visible = true;
                int balloonId = Interlocked.Increment(ref _lastBalloonId);
                // The task sleeps for the balloon timeout before hiding the icon, so the icon
                // stays about 10 seconds after the latest balloon; exceptions inside the task are
                // not caught by this try.
                Task.Run(() =>
                {
                    _nIcon.ShowBalloonTip(timeoutMs, notification.Title, notification.Message, ToolTipIcon.Warning);
                    Thread.Sleep(timeoutMs);
                    if (balloonId == _lastBalloonId)
                    {
                        _nIcon.Visible = false;
                    }
                });
            }
            catch(Exception e){
                Log4NetMediator.Logger.Warn("Failed to show notification", e);
            }
        }
    }
}
