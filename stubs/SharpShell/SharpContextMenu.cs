// Stand-in for SharpShell's context menu server, which the registry does not serve.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SharpShell.Interop;

namespace SharpShell.SharpContextMenu
{
    /// <summary>
    /// Base class of a context menu handler: Explorer hands it the selection, then asks for the
    /// menu.
    /// </summary>
    public abstract class SharpContextMenu : IShellExtInit, IContextMenu
    {
        /// <summary>
        /// The paths of the items that the user selected.
        /// </summary>
        public IEnumerable<string> SelectedItemPaths { get; private set; } = Enumerable.Empty<string>();

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        void IShellExtInit.Initialize(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths.ToList();
        }

        /// <summary>
        /// As QueryContextMenu does: CreateMenu only when CanShowMenu holds; an exception from
        /// the handler means no menu.
        /// </summary>
        ContextMenuStrip IContextMenu.QueryContextMenu()
        {
            try
            {
                return CanShowMenu() ? CreateMenu() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
