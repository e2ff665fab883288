using System;
using System.Drawing;
using System.Windows.Forms;
namespace SharpShell.SharpPropertySheet {
    /// <summary>
    /// Pages combine a page title and icon, a window handle via IWin32Window, and disposal, with a
    /// callback naming the owning SharpPropertySheet.
    /// </summary>
    public interface ISharpPropertyPage : IDisposable, IWin32Window {
        //  Title: To be used as the page title.
        string Title { get; }

        //  Icon: Icon to show next to title.
        Icon Icon { get; }

        //  OnPageInitialised: Executed when the page is initialised.
        void OnPageInitialised(SharpPropertySheet parent);
    }
}
