// Stand-in for SharpShell's interop types, which the registry does not serve. It also holds
// Explorer's side of the shell extension interfaces, with managed signatures, so a host program
// here can play Explorer's part.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SharpShell.Interop
{
    /// <summary>
    /// File attributes that Explorer hands to an overlay handler; the values are those of
    /// System.IO.FileAttributes.
    /// </summary>
    [System.Flags]
    public enum FILE_ATTRIBUTE
    {
    }

    /// <summary>
    /// Explorer's IShellExtInit: hands the selected items to a handler.
    /// </summary>
    public interface IShellExtInit
    {
        void Initialize(IEnumerable<string> selectedItemPaths);
    }

    /// <summary>
    /// Explorer's IContextMenu: asks a handler for its menu; null means no menu is shown.
    /// </summary>
    public interface IContextMenu
    {
        ContextMenuStrip QueryContextMenu();
    }

    /// <summary>
    /// Explorer's IShellIconOverlayIdentifier: asks an overlay handler whether a path gets its
    /// overlay, for its icon and for its priority.
    /// </summary>
    public interface IShellIconOverlayIdentifier
    {
        bool IsMemberOf(string path, FILE_ATTRIBUTE attributes);

        Icon GetOverlayInfo();

        int GetPriority();
    }
}
