/*
 * Checks both icon overlay handlers against the pinning service: pinned files and applications
 * report membership, unpinned files do not, and the solid handler keeps answering from a state it
 * buffered on an earlier query. ShellTestBase's Dispose resets the file cache after each test, so
 * buffered state does not carry over to the next test.
 */
using System;
using SharpShell.Interop;
using Xunit;

namespace EvleTix.Tests
{
    public class OverlayTests : ShellTestBase
    {
        /// <summary>
        /// The pin overlay answers through PinningControl, the solid one through the buffered
        /// folder state of ItemsStateBufferManager.
        /// </summary>
        [Theory]
        [InlineData(typeof(Intel.Calnotor.Pinning.ShellExt.CalnotorIconOverlay))]
        [InlineData(typeof(Intel.Calnotor.Pinning.ShellExt.CalnotorSolidIconOverlay))]
        public void PinnedFilesAndApplicationsGetTheOverlay(Type handlerType)
        {
            string pinned = MakeFile("pinned.txt");
            string unpinned = MakeFile("unpinned.txt");
            string exe = MakeFile("tool.exe");
            Service.PinFilesDirectories(new[] { pinned });
            Service.PinApplication(exe);

            // Built by reflection from the theory's type and called only through the shell
            // interface.
            var overlay = (IShellIconOverlayIdentifier)Activator.CreateInstance(handlerType);

            Assert.True(overlay.IsMemberOf(pinned, 0));
            Assert.True(overlay.IsMemberOf(exe, 0));
            Assert.False(overlay.IsMemberOf(unpinned, 0));
        }

        [Fact]
        public void SolidOverlayKeepsItsBufferedStateUntilItIsObsolete()
        {
            string file = MakeFile("notes.txt");
            IShellIconOverlayIdentifier solidOverlay = new Intel.Calnotor.Pinning.ShellExt.CalnotorSolidIconOverlay();
            // This first query buffers the not-pinned state for the file's folder.
            Assert.False(solidOverlay.IsMemberOf(file, 0));

            // Pinned past the extension's menu, so nothing marks the buffered entry obsolete.
            Service.PinFilesDirectories(new[] { file });

            Assert.False(solidOverlay.IsMemberOf(file, 0));
            // A fresh regular overlay sees the same pin, which shows that only the solid one lags
            // behind.
            Assert.True(((IShellIconOverlayIdentifier)new Intel.Calnotor.Pinning.ShellExt.CalnotorIconOverlay()).IsMemberOf(file, 0));
        }
    }
}
