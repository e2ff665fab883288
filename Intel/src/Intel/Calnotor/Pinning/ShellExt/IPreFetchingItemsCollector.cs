/*
 * Returns the extra paths that should be pinned together with a selected file.
 */
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public interface IPreFetchingItemsCollector
    {
        List<string> GetPreFechingCollection(string filePath);
    }
}
