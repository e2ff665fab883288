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

            var overlay = (IShellIconOverlayIdentifier)Activator.CreateInstance(handlerType);

            Assert.True(overlay.IsMemberOf(pinned, 0));
            Assert.True(overlay.IsMemberOf(exe, 0));
            Assert.False(overlay.IsMemberOf(unpinned, 0));
        }
    }
}
