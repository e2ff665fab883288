/*
 * Binding model for the notification window: copies title and message from a notification,
 * supplies a WPF bitmap of the system exclamation icon, and holds the presenter's switch policy
 * alongside a settable do-not-show-again flag.
 */
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using EvleTix.Notifications.Policies;

namespace EvleTix.Notifications.Presenters
{
    public class NotificationWindowVM : INotifyPropertyChanged
    {
        public string Title { get; }
        public string Message { get; }
        public BitmapSource Icon { get; }
        /// <summary>
        /// Starts false for each window and can be set through binding, since it alone has a
        /// setter.
        /// </summary>
        public bool DoNotShowAgainSelected { get; set; }
       
        private SwitchedPolicy _notificationPolicy;

        /// <summary>
        /// Constructor for designers
        /// </summary>
        internal NotificationWindowVM()
        {
        }

        /// <summary>
        /// All-in-one constructor for main thing
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="notificationPolicy"></param>
        internal NotificationWindowVM(INotification notification, SwitchedPolicy notificationPolicy)
        {
            _notificationPolicy = notificationPolicy;

            Title = notification.Title;
            Message = notification.Message;
            // SystemIcons is GDI+ only, so the icon goes through a Bitmap and an HBITMAP to become
            // a BitmapSource WPF can bind.
            Icon = ImageFromIcon(SystemIcons.Exclamation);
            DoNotShowAgainSelected = false;
        }

        [DllImport("gdi32.dll")] private static extern bool DeleteObject(IntPtr hObject);

        private BitmapSource ImageFromIcon(Icon icon)
        {
            using (Bitmap bitmap = icon.ToBitmap())
            {
                // GetHbitmap creates a new GDI object owned by the caller, so without the
                // DeleteObject call below each window would leak one handle.
                IntPtr hBitmap = bitmap.GetHbitmap();
                BitmapSource source = Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                // The BitmapSource holds its own copy, so the GDI handle is released.
                DeleteObject(hBitmap);
                return source;
            }
        }

        /// <summary>
        /// Required by INotifyPropertyChanged; OnPropertyChanged fills in the calling member's name
        /// through CallerMemberName.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
