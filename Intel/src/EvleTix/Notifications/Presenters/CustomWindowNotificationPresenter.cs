using System;
using System.Threading;
using EvleTix.Notifications.Policies;
using System.Windows;

namespace EvleTix.Notifications.Presenters
{
    /// <summary>
    /// Shows notifications in NotificationWindow on a dedicated STA thread running its own WPF
    /// Application.
    /// </summary>
    class CustomWindowNotificationPresenter : INotificationPresenter
    {
        /// <summary>
        /// Signals that app is assigned; DispatchToApp waits on it before touching app.
        /// </summary>
        AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Starting default hardcoded time for notification boxes
        /// </summary>
        const uint NotificationWindowShowTimeS = 4;

        /// <summary>
        /// Application running in the separate thread to default or main Application instance.
        /// In effect it is part of that app\thread until closed.
        /// </summary>
        static Application app;
        /// <summary>
        /// Registered as this presenter's own policy; setting its PolicyAnswer to false stops this
        /// presenter's notifications.
        /// </summary>
        SwitchedPolicy notificationPolicy;

        /// <summary>
        /// Shows notification window
        /// </summary>
        /// <param name="notification"></param>
        public void Show(INotification notification)
        {
            DispatchToApp(() => {
                new NotificationWindow(new NotificationWindowVM(notification, notificationPolicy), NotificationWindowShowTimeS).Show();
            });
        }

        /// <summary>
        /// Create WPF application for own usage
        /// </summary>
        private void CreateWindowApp()
        {
            if (app == null)
            {
                //suppress notifications if current notification option ist set to False
                notificationPolicy = new SwitchedPolicy(true);
                NotificationDispatcher.Instance.AddPolicy(notificationPolicy, this);

                Thread newWindowThread = new Thread(new ThreadStart(() =>
                {
                    app = new Application();
                    // Keeps the dispatcher loop alive with no window open, so later notifications
                    // reuse the same thread.
                    app.ShutdownMode = ShutdownMode.OnExplicitShutdown; //if we don't do this the app will end shortly after it's launch
                    autoResetEvent.Set();
                    app.Run();
                }));
                // WPF windows need an STA thread.
                newWindowThread.SetApartmentState(ApartmentState.STA);
                newWindowThread.Start();
            }
            else
            {
                // AutoResetEvent lets one WaitOne through per Set, so every later call has to set
                // it again.
                autoResetEvent.Set(); //if app started just unblock thread...
            }
        }

        /// <summary>
        /// Execute in created separate App.
        /// </summary>
        /// <param name="action"></param>
        private void DispatchToApp(Action action)
        {
            CreateWindowApp();

            autoResetEvent.WaitOne();
            // Invoke blocks the caller until the window has been created and shown on the app
            // thread.
            app.Dispatcher.Invoke(action); //no need to manage app life time, app stays in memory until explicit shutdown
        }
    }
}
