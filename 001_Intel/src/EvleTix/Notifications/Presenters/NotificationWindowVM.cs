using System;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Interop;
using EvleTix.Notifications.Policies;

namespace EvleTix.Notifications.Presenters
{
    /// <summary>
    /// Binding source for NotificationWindow; Title, Message and Icon are set once in the
    /// constructor.
    /// </summary>
    public class NotificationWindowVM : INotifyPropertyChanged
    {
        public string Title { get; }
        public string Message { get; }
        public BitmapSource Icon { get; }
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
            // The icon is always the system exclamation, whatever the notification level.
            Icon = ImageFromIcon(SystemIcons.Exclamation);
            DoNotShowAgainSelected = false;
        }

        private BitmapSource ImageFromIcon(Icon icon)
        {
            // Converts the icon to a GDI bitmap handle and then to a WPF BitmapSource covering the
            // whole image.
            return Imaging.CreateBitmapSourceFromHBitmap(
                icon.ToBitmap().GetHbitmap(),
                IntPtr.Zero,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
