using System.Runtime.InteropServices;
using System.Windows.Forms;
using SharpShell.Attributes;
using System.Drawing;
using SharpShell.Interop;
using System.IO;
using log4net;
using SharpShell;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Calnotor Shell shows icon in the left down corner on .exe files and pinned items.
    /// For the best performance statuses are buffered in an ItemsStateBufferManager object.
    /// Due to performance issues is not possible to check status of levels higher than MyDocuments and ProgramData.
    /// Every Pin/Unpin operation, removal or rename device operation will force the
    /// status refresh of all the items in the folder.
    /// </summary>
    [ComVisible(true)]
    public class CalnotorSolidIconOverlay : CalnotorIconOverlay
    {
        /// <summary>
        /// The shared buffer of item states, one for all instances; pin and unpin actions mark
        /// their items obsolete in it.
        /// </summary>
        internal static readonly ItemsStateBufferManager ItemsBufferManager = new ItemsStateBufferManager();

        /// <summary>
        /// Explorer calls this per displayed item; it is served from the shared buffer, and only a
        /// stale or missing entry queries the service.
        /// </summary>
        public override bool CanShowIcon(string path)
        {
            return ItemsBufferManager.GetShowPin(path);
        }
        /// <summary>
        /// Path of image file to display as the pin icon for pinned items.
        /// </summary>
        /// <returns>Icon image file</returns>
        protected override Icon GetOverlayIcon()
        {
            // The embedded solid pin icon drawn over items whose buffered ShowPin is true.
            return EvleTix.Properties.Resources.____pin_solid;
        }
    }
}
