/*
 * Checks the context menu and overlay handlers end to end: each test makes files under the base
 * class's Dir, right-clicks or clicks them through the Explorer-side interfaces, then reads pin
 * state back through ItemsListManager, the pinning service and the solid overlay. The assertions
 * fix which menu items appear, when they are enabled, and that pins and unpins reach the service.
 */
using System;
using System.Linq;
using Intel.Calnotor.Pinning.ShellExt;
using SharpShell.Interop;
using Xunit;

namespace EvleTix.Tests
{
    public class ContextMenuTests : ShellTestBase
    {
        [Fact]
        public void UnpinnedFileGetsTheEnabledPinItem()
        {
            var menu = RightClick(MakeFile("notes.txt"));

            Assert.NotNull(menu);
            var item = Assert.Single(menu.Items.Cast<System.Windows.Forms.ToolStripItem>());
            Assert.Equal(CalnotorShellNamesSet.PinAllId, item.Name);
            Assert.Equal(CalnotorShellNamesSet.PinAll, item.Text);
            Assert.True(item.Enabled);
        }

        [Fact]
        public void SelectionOfOnlyATooLongPathGetsOneDisabledPinItem()
        {
            // A 301-character path: the menu must still appear, with its one Pin item disabled
            // rather than missing.
            var menu = RightClick("/" + new string('a', 300));

            var item = Assert.Single(menu.Items.Cast<System.Windows.Forms.ToolStripItem>());
            Assert.Equal(CalnotorShellNamesSet.PinAllId, item.Name);
            Assert.False(item.Enabled);
        }

        [Fact]
        public void ShortcutStandsForItsTarget()
        {
            string target = MakeFile("target.txt");
            // Pins through the service directly, so the target is already pinned before the
            // right-click.
            Service.PinFilesDirectories(new[] { target });

            // Unpin shown and Pin hidden means the shortcut's state is taken from its target, not
            // from the .lnk file.
            var menu = RightClick(MakeShortcut("target.lnk", target));

            Assert.NotNull(menu.Items[CalnotorShellNamesSet.UnpinAllId]);
            Assert.Null(menu.Items[CalnotorShellNamesSet.PinAllId]);
        }

        [Fact]
        public void PinAllPinsTheFileAsAFileAndTheExeAsAnApplication()
        {
            string file = MakeFile("notes.txt");
            string exe = MakeFile("app/tool.exe");

            // One click on a mixed selection; the checks below expect it split, with notes.txt
            // pinned as a file and tool.exe as an application only, so the service's file list
            // holds just the file.
            Click(CalnotorShellNamesSet.PinAllId, file, exe);

            var listManager = new ItemsListManager();
            Assert.Equal(new[] { file }, listManager.GetPinedFiles(new[] { file, exe }));
            Assert.Equal(new[] { exe }, listManager.GetPinedApps(new[] { file, exe }));
            Assert.Equal(new[] { file }, Service.GetPinnedFilesDirectories().Select(f => f.Name));
        }

        [Fact]
        public void UnpinAllUnpinsBothAndTheSolidOverlayFollows()
        {
            string file = MakeFile("notes.txt");
            string exe = MakeFile("app/tool.exe");
            IShellIconOverlayIdentifier solidOverlay = new CalnotorSolidIconOverlay();
            Click(CalnotorShellNamesSet.PinAllId, file, exe);
            // IsMemberOf goes through the interface, where any exception reads as false, so
            // asserting true here proves the overlay really turns on before the unpin.
            Assert.True(solidOverlay.IsMemberOf(file, 0));

            Click(CalnotorShellNamesSet.UnpinAllId, file, exe);

            var listManager = new ItemsListManager();
            Assert.Empty(listManager.GetPinedFiles(new[] { file, exe }));
            Assert.Empty(listManager.GetPinedApps(new[] { file, exe }));
            Assert.False(solidOverlay.IsMemberOf(file, 0));
        }

        [Theory]
        [InlineData(16, true)]
        [InlineData(15, false)]
        public void SixteenOrMorePathsShowBothItemsUnasked(int count, bool showUnpin)
        {
            // None of these paths exist, so none is pinned: with 15 Unpin is hidden, yet with 16
            // it is shown too, which the test name ties to the state not being asked.
            var paths = Enumerable.Range(0, count).Select(i => Dir + "/missing" + i).ToList();
            var listManager = new ItemsListManager();

            Assert.True(listManager.ShowPin(paths));
            Assert.Equal(showUnpin, listManager.ShowUnpin(paths));
        }
    }
}
