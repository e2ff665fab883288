/*
 * Declares how a selection of paths is split into pinned and unpinned files and apps, and whether
 * the Pin and Unpin menu entries should be shown for that selection.
 */
using System.Collections.Generic;
using log4net;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public interface IItemsListManager
    {
        IEnumerable<string> GetUnpinedFiles(IEnumerable<string> fullItemsList);

        IEnumerable<string> GetPinedFiles(IEnumerable<string> fullItemsList);

        IEnumerable<string> GetUnpinedApps(IEnumerable<string> fullItemsList);

        IEnumerable<string> GetPinedApps(IEnumerable<string> fullItemsList);

        bool ShowPin(IEnumerable<string> fullItemsList);

        bool ShowUnpin(IEnumerable<string> fullItemsList);
    }
}
