// Stand-in for SharpShell's icon overlay server, which the registry does not serve.
using System;
using System.Drawing;
using SharpShell.Interop;

namespace SharpShell.SharpIconOverlayHandler
{
    /// <summary>
    /// Base class of an icon overlay handler: Explorer asks it, path by path, whether the overlay
    /// is drawn.
    /// </summary>
    public abstract class SharpIconOverlayHandler : IShellIconOverlayIdentifier
    {
        protected abstract bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes);

        protected abstract int GetPriority();

        protected abstract Icon GetOverlayIcon();

        /// <summary>
        /// An exception from the handler means no overlay, as in the shell.
        /// </summary>
        bool IShellIconOverlayIdentifier.IsMemberOf(string path, FILE_ATTRIBUTE attributes)
        {
            try
            {
                return CanShowOverlay(path, attributes);
            }
            catch (Exception)
            {
                return false;
            }
        }

        Icon IShellIconOverlayIdentifier.GetOverlayInfo()
        {
            return GetOverlayIcon();
        }

        int IShellIconOverlayIdentifier.GetPriority()
        {
            return GetPriority();
        }
    }
}
