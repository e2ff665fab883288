using System.Collections.Generic;
using System.Linq;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Expands a selection with each item's prefetch files and removes repeated paths.
    /// </summary>
    public class PreFetchingSelectionIntegrator
    {
        private IPreFetchingItemsCollector preFetchingItemsCollector;

        public PreFetchingSelectionIntegrator(IPreFetchingItemsCollector _preFetchingItemsCollector)
        {
            this.preFetchingItemsCollector = _preFetchingItemsCollector;
        }

        public IEnumerable<string> ResolveApps(IEnumerable<string> selectedItems)
        {
            List<string> integratedSelection = new List<string>();
            foreach (var item in selectedItems)
            {
                // Prefetch paths are added ahead of the selected items, so they come first in the
                // result, because Distinct keeps the first occurrence of each path.
                integratedSelection.AddRange(preFetchingItemsCollector.GetPreFechingCollection(item));
            }

            // The selection is enumerated a second time here, so it should be a collection that
            // can be walked more than once.
            integratedSelection.AddRange(selectedItems);

            // Distinct uses ordinal, case-sensitive string equality, so "C:\App\a.exe" and
            // "c:\app\a.exe" both remain in the result.
            return integratedSelection.Distinct().ToList();
        }
    }
}
