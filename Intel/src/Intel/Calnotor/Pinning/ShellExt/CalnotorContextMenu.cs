/*
 * Adds a shell context menu to every file and directory that offers to pin or unpin the selection.
 * The shell first asks CanShowMenu, which forces a fresh availability check, and then CreateMenu,
 * which replaces .lnk selections with their targets and builds a ContextMenuStrip. When no
 * selected path lies on the pinning volume, a single greyed-out Pin item is shown. Otherwise Pin
 * and Unpin items appear as the items list manager decides, each carrying a CalnotorExtMenuSet
 * that the click provider receives. The menu strip and click provider are kept in fields that the
 * helper methods read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SharpShell;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;

namespace Intel.Calnotor.Pinning.ShellExt
{
    [ComVisible(true),COMServerAssociation(AssociationType.AllFiles)]
    [COMServerAssociation(AssociationType.Directory)]
    public class CalnotorContextMenu : SharpContextMenu
    {
        /// <summary>
        /// One wrapper is shared by all menu instances; each menu set hands its pin or unpin
        /// methods to the click provider.
        /// </summary>
        private static readonly EvleTixPinningApiWrapper pinningApi = new EvleTixPinningApiWrapper(loggingEnabled: true, listManager: new ItemsListManager());

        private ContextMenuStrip _menuHandle;
        private IOnClickActionProvider _onClickActionProvider;

        /// <summary>
        /// This is the shared singleton, so the availability state and volume name are common to
        /// every menu.
        /// </summary>
        private CalnotorAvailabilityChecker _calnotorChecker = CalnotorAvailabilityChecker.Instance;

        protected override bool CanShowMenu()
        {
            Log4NetMediator.Logger.Debug("Enter to " + MethodBase.GetCurrentMethod().Name);
            return _calnotorChecker.IsCalnotorEnabled(doLog:true, immediateCheck:true);
        }

        protected override ContextMenuStrip CreateMenu()
        {
            Log4NetMediator.Logger.Debug("Enter to " + MethodBase.GetCurrentMethod().Name);
            ItemsListManager listManager = new ItemsListManager();
            OnClickActionProviderAsync onClickActionsProvider = new OnClickActionProviderAsync();

            // The result is lazy, so each pass over it below (the validity check, ShowPin,
            // ShowUnpin and the ToList calls) resolves the shortcuts again.
            IEnumerable<string> files = ResolveLnkShortcuts(SelectedItemPaths);
            return CreateMenu(listManager, onClickActionsProvider, files);
        }

        /// <summary>
        /// Takes its collaborators as parameters; the override passes a new ItemsListManager and a
        /// new OnClickActionProviderAsync. Both fields are set before any helper runs, because
        /// SetDisabledMenu and UpdateMenu add to _menuHandle and the click handlers read
        /// _onClickActionProvider.
        /// </summary>
        public ContextMenuStrip CreateMenu(IItemsListManager itemsListManager, IOnClickActionProvider onClickActionProvider, IEnumerable<string> selectedItems)
        {
            Log4NetMediator.Logger.Debug("Enter to " + MethodBase.GetCurrentMethod().Name);
            _onClickActionProvider = onClickActionProvider;

            _menuHandle = new ContextMenuStrip();

            // CheckIfAnyPathIsValid may refresh availability first. One selected path on the
            // volume is enough to build the real items.
            if (!_calnotorChecker.CheckIfAnyPathIsValid(selectedItems))
            {
                SetDisabledMenu();
                return _menuHandle;
            }

            // Pin and Unpin are decided independently, so a mixed selection can show both items,
            // and a selection that qualifies for neither returns an empty strip.
            bool showPin = itemsListManager.ShowPin(selectedItems);
            if (showPin)
            {
                // ToList copies the selection when the menu is built, so a click works on that
                // fixed list instead of re-running the lazy shortcut resolution.
                CalnotorExtMenuSet calnotorMenuSetPin = new CalnotorExtMenuSet
                {
                    MenuType = CalnotorExtMenuSetType.DoPin,
                    PinningProvider = pinningApi,
                    SelectedItems = selectedItems.ToList(),
                    FileAction = pinningApi.PinFilesDirectories,
                    AppAction = pinningApi.PinApplications,
                    MenuName = CalnotorShellNamesSet.PinAll,
                    MenuId = CalnotorShellNamesSet.PinAllId,
                    MenuImage = EvleTix.Properties.Resources.menu_pin
                };
                UpdateMenu(calnotorMenuSetPin);
            }
            
            bool showUnpin = itemsListManager.ShowUnpin(selectedItems);
            if (showUnpin)
            {
                CalnotorExtMenuSet calnotorMenuSetUnpin = new CalnotorExtMenuSet
                {
                    MenuType = CalnotorExtMenuSetType.DoUnpin,
                    PinningProvider = pinningApi,
                    SelectedItems = selectedItems.ToList(),
                    FileAction = pinningApi.UnpinFilesDirectories,
                    AppAction = pinningApi.UnpinApplications,
                    MenuName = CalnotorShellNamesSet.UnpinAll,
                    MenuId = CalnotorShellNamesSet.UnpinAllId,
                    MenuImage = EvleTix.Properties.Resources.menu_unpin
                };
                UpdateMenu(calnotorMenuSetUnpin);
            }

            return _menuHandle;
        }

        /// <summary>
        /// Uses the same caption, name and image as the Pin item but disabled, so the entry is
        /// visible but cannot be clicked.
        /// </summary>
        private void SetDisabledMenu()
        {
            ToolStripMenuItem calnotorMenuDisabled = new ToolStripMenuItem
            {
                Text = CalnotorShellNamesSet.PinAll, 
                Name = CalnotorShellNamesSet.PinAllId,
                Image = EvleTix.Properties.Resources.menu_pin,
                Enabled = false
            };
            _menuHandle.Items.Add(calnotorMenuDisabled);
        }

        private void UpdateMenu(CalnotorExtMenuSet menuSet)
        {
            ToolStripMenuItem calnotorMenu = new ToolStripMenuItem
            {
                Text = menuSet.MenuName, 
                Name = menuSet.MenuId,
                Image = menuSet.MenuImage
            };
            // The closure captures menuSet, so each item passes its own set to the provider stored
            // by CreateMenu.
            calnotorMenu.Click += delegate (object sender, EventArgs args)
            {
                _onClickActionProvider.OnClickActionsSet(menuSet);
            };
            _menuHandle.Items.Add(calnotorMenu);
        }

        private IEnumerable<string> ResolveLnkShortcuts(IEnumerable<string> originalPaths)
        {
            // Only names ending in .lnk, compared case-insensitively, are resolved; other paths
            // pass through unchanged.
            return originalPaths.Select(x => x.EndsWith(".lnk", StringComparison.CurrentCultureIgnoreCase) ? ResolveLnk(x) : x);
        }

        /// <summary>
        /// Resolves a shortcut through the Shell32 COM objects: first the link's folder, then the
        /// item, then its link target. Any failed step throws into the catch, which logs and
        /// returns the link path itself, so a broken shortcut is still offered to the menu as a
        /// plain path.
        /// </summary>
        private string ResolveLnk(String lnkPath)
        {
            try
            {
                var shl = new Shell32.Shell();
                var lnkFileName = Path.GetFileName(lnkPath);
                var lnkDir = Path.GetDirectoryName(lnkPath);
                var lnkDirFolder = shl.NameSpace(lnkDir);
                if (lnkDirFolder == null)
                {
                    throw new System.Exception("Failed to open link's directory " + lnkDir);
                }
                var lnkFile = lnkDirFolder.ParseName(lnkFileName);
                if (lnkFile == null)
                {
                    throw new System.Exception("Failed to open link " + lnkFileName + " in " + lnkDir);
                }
                if (!lnkFile.IsLink)
                {
                    throw new System.Exception("File " + lnkFileName + " is not a link!");
                }

                var link = (Shell32.ShellLinkObject)(lnkFile.GetLink);
                if (link == null)
                {
                    throw new System.Exception("Failed to resolve link");
                }
                if (link.Target == null)
                {
                    throw new System.Exception("Link's target is null.");
                }

                return link.Target.Path;
            }
            catch (System.Exception ex)
            {
                Log4NetMediator.Logger.Warn("Lnk shortcut resolution failed " + lnkPath + ".", ex);
            }
            return lnkPath;
        }



    }

    /// <summary>
    /// Holds everything a click needs: the selection, the file and app actions bound to the shared
    /// wrapper's pin or unpin methods, and the item's caption, name and image.
    /// </summary>
    public class CalnotorExtMenuSet
    {

        public CalnotorExtMenuSetType MenuType { get; set; }
        public EvleTixPinningApiWrapper PinningProvider { get; set; }
        public List<string> SelectedItems { get; set; }
        public Action<IEnumerable<string>> FileAction { get; set; }
        public Action<IEnumerable<string>> AppAction { get; set; }
        public string MenuName { get; set; }
        public string MenuId { get; set; }
        public System.Drawing.Image MenuImage { get; set; }
    }
}
