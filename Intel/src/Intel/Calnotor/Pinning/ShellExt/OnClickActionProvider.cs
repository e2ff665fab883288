/*
 * Runs the menu's file and application actions on the selection, triggers migration only when both
 * succeed, then marks the items obsolete for the overlay and asks the shell to refresh each path's
 * icon.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public class OnClickActionProvider : IOnClickActionProvider
    {
        [DllImport("Shell32.dll")] private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        public virtual void OnClickActionsSet(CalnotorExtMenuSet menuSet)
        {
            menuSet.FileAction(menuSet.SelectedItems);
            // LastActionSucceeded reflects only the most recent action, so it is read right after
            // each call before the next one overwrites it.
            var fileActionSucceeded = menuSet.PinningProvider.LastActionSucceeded;
            menuSet.AppAction(menuSet.SelectedItems);
            var appActionSucceeded = menuSet.PinningProvider.LastActionSucceeded;
            if (fileActionSucceeded && appActionSucceeded)
            {
                menuSet.PinningProvider.TriggerMigration();
            }
            CalnotorSolidIconOverlay.ItemsBufferManager.MarkItemsObsolete(menuSet.SelectedItems);
            RefreshIcons(menuSet.SelectedItems);
        }
        private void RefreshIcons(IEnumerable<string> selectedItems)
        {
            foreach (string path in selectedItems)
            {
                // SHChangeNotify needs a native Unicode string; the unmanaged copy is freed after
                // each call.
                var unmanagedPointer = Marshal.StringToHGlobalUni(path);
                SHChangeNotify( 0x00002000, 0x0005, unmanagedPointer, IntPtr.Zero);
                Marshal.FreeHGlobal(unmanagedPointer);
            }
        }
    }
    public class OnClickActionProviderAsync : OnClickActionProvider
    {
        public override void OnClickActionsSet(CalnotorExtMenuSet menuSet)
        {
            // Returns at once; the work runs on the thread pool and any exception it throws is not
            // observed here.
            Task.Run(() => base.OnClickActionsSet(menuSet));
        }
    }
}
