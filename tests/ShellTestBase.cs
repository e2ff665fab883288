using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvleTix.Notifications;
using EvleTix.Notifications.Policies;
using EvleTix.Notifications.Presenters;
using Intel.Calnotor.Pinning;
using Intel.Calnotor.Pinning.ShellExt;
using SharpShell.Interop;

namespace EvleTix.Tests
{
    /// <summary>
    /// Records what the dispatcher hands to its presenters.
    /// </summary>
    internal class RecordingPresenter : INotificationPresenter
    {
        public readonly List<INotification> Shown = new List<INotification>();

        public void Show(INotification notification)
        {
            Shown.Add(notification);
        }
    }

    /// <summary>
    /// Each test gets its own folder; the pinning service is emptied after it.
    /// </summary>
    public abstract class ShellTestBase : IDisposable
    {
        internal static readonly RecordingPresenter Presenter = new RecordingPresenter();
        internal static readonly IPinningServiceApi Service = PinningServiceApiFactory.Instance.GetPinningApi();

        static ShellTestBase()
        {
            // Under Mono a balloon's tray icon still shown at exit makes the process fail.
            NotificationDispatcher.Instance.AddPolicy<BalloonNotificationPresenter>(new SwitchedPolicy(false));
            NotificationDispatcher.Instance.AddPresenter(Presenter);
        }

        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "EvleTix.Tests", Guid.NewGuid().ToString("N"));

        protected ShellTestBase()
        {
            Directory.CreateDirectory(Dir);
        }

        public void Dispose()
        {
            Service.ResetFileCache();
            Service.GetPinnedApplications().ForEach(app => Service.UnpinApplication(app.ExecutablePath));
            Environment.SetEnvironmentVariable("CALNOTOR_CACHE_BYTES", null);
            Directory.Delete(Dir, true);
        }

        protected string MakeFile(string name, long length = 1)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                stream.SetLength(length);
            }
            return path;
        }

        /// <summary>
        /// A shell link whose LinkInfo holds the target as its local base path.
        /// </summary>
        protected string MakeShortcut(string name, string target)
        {
            var link = new byte[0x4C];
            BitConverter.GetBytes(0x4C).CopyTo(link, 0);
            new Guid("00021401-0000-0000-C000-000000000046").ToByteArray().CopyTo(link, 4);
            BitConverter.GetBytes(0x2).CopyTo(link, 0x14);
            byte[] basePath = Encoding.Default.GetBytes(target + "\0");
            var linkInfo = new[] { 28 + basePath.Length + 1, 28, 1, 0, 28, 0, 28 + basePath.Length }.SelectMany(BitConverter.GetBytes);
            string path = Path.Combine(Dir, name);
            File.WriteAllBytes(path, link.Concat(linkInfo).Concat(basePath).Concat(new byte[1]).ToArray());
            return path;
        }

        /// <summary>
        /// Explorer's right-click: the selection goes to a new handler, which is asked for its
        /// menu.
        /// </summary>
        protected static ContextMenuStrip RightClick(params string[] paths)
        {
            var handler = new CalnotorContextMenu();
            ((IShellExtInit)handler).Initialize(paths);
            return ((IContextMenu)handler).QueryContextMenu();
        }

        /// <summary>
        /// Clicks an item of the menu for the selection, with the click action run at once.
        /// </summary>
        protected static void Click(string itemName, params string[] paths)
        {
            new CalnotorContextMenu().CreateMenu(new ItemsListManager(), new OnClickActionProvider(), paths).Items[itemName].PerformClick();
        }
    }
}
