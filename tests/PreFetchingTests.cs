/*
 * Checks how PreFetchingSelectionIntegrator widens a selected executable. Files beside it and in
 * its direct subfolders are added and deeper files are not. A folder whose size passes
 * PreFetchingItemsCollector.SMALL_APP_SIZE adds nothing beyond the executable.
 */
using System.Linq;
using Intel.Calnotor.Pinning.ShellExt;
using Xunit;

namespace EvleTix.Tests
{
    public class PreFetchingTests : ShellTestBase
    {
        private static readonly PreFetchingSelectionIntegrator Integrator =
            new PreFetchingSelectionIntegrator(new PreFetchingItemsCollector(new FileDirAccessProvider()));

        [Fact]
        public void ExeBringsTheFilesOfItsFolderAndDirectSubfoldersOnceEach()
        {
            string exe = MakeFile("app/tool.exe");
            string library = MakeFile("app/tool.dll");
            string data = MakeFile("app/data/table.bin");
            // Two levels below the executable, so it must not appear in the result.
            MakeFile("app/data/deeper/skipped.bin");

            var selection = Integrator.ResolveApps(new[] { exe }).ToList();

            // Both sides are sorted, so order does not matter, but the executable must occur only
            // once.
            Assert.Equal(new[] { exe, library, data }.OrderBy(p => p), selection.OrderBy(p => p));
        }

        [Fact]
        public void FolderOverTheSmallAppSizeAddsNothing()
        {
            string exe = MakeFile("app/tool.exe");
            // SetLength makes a sparse file, so it costs no disk.
            MakeFile("app/data/big.bin", PreFetchingItemsCollector.SMALL_APP_SIZE + 1);

            Assert.Equal(new[] { exe }, Integrator.ResolveApps(new[] { exe }));
        }
    }
}
