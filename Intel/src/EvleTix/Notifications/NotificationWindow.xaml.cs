using EvleTix.Notifications.Presenters;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace EvleTix.Notifications
{
    public partial class NotificationWindow : Window
    {
        DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Creates a custom notification window
        /// </summary>
        /// <param name="windowVM">view model providing text content</param>
        /// <param name="showDurationS">how long the window stays in seconds</param>
        public NotificationWindow(NotificationWindowVM windowVM, uint showDurationS)
        {
            InitializeComponent();

            DataContext = windowVM;

            // Placement waits for ApplicationIdle so layout has run and ActualWidth and
            // ActualHeight hold the size-to-content values.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                    new System.Threading.ThreadStart(delegate
                    {
                        Rectangle displayRectangle = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                        var factorToDevice = PresentationSource.FromVisual(this).CompositionTarget;
                        // WorkingArea is in device pixels; the transform converts its bottom-right
                        // corner to WPF units, e.g. 1920x1040 at 150% scaling becomes 1280x693.3.
                        System.Windows.Point transformToDevice = factorToDevice.TransformFromDevice.Transform(new System.Windows.Point(displayRectangle.Right, displayRectangle.Bottom));
                        // The window keeps a 20-unit gap from the right edge and its bottom rests
                        // on the working area bottom.
                        Left = transformToDevice.X - ActualWidth - 20;
                        Top = transformToDevice.Y - ActualHeight;
                    }));

            timer.Interval = TimeSpan.FromSeconds(showDurationS);
            timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// Show notification window if it's attached to the application shutddown timer and launch notification life timer.
        /// 
        /// OBS: window waits until it's own Application instance shuts down thus starting the timer before showing can start
        /// the cound-down too soon...
        /// </summary>
        public new void Show()
        {
            timer.Start();
            base.Show();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from ticking again against a closed window.
            timer.Stop();
            this.Close();
        }

        /// <summary>
        /// Bound to the "X" label; any mouse button closes the window early.
        /// </summary>
        private void MouseDownHandled(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
