/*
 * Collects prefetch items along with their running total size. GetPreFechingCollection returns the
 * collected list only when the status is ReadyToRead, and otherwise a one-item list holding the
 * initial path.
 */
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public class PreFetchingItemsCollection
    {
        private string initialPath;
        private List<string> itemList = new List<string>();

        public PreFechingCollectionStatus CollectionStatus { get; set; }
        public long ItemsSize { get; private set; }
        public string RootFolder { get; private set; }

        public PreFetchingItemsCollection(string path, string foler, PreFechingCollectionStatus status)
        {
            this.initialPath = path;
            this.RootFolder = foler;
            this.CollectionStatus = status;
        }

        public void AddItem(string item, long size)
        {
            itemList.Add(item);
            ItemsSize += size;
        }

        public List<string> GetPreFechingCollection()
        {
            if (CollectionStatus == PreFechingCollectionStatus.ReadyToRead)
            {
                // Returns the internal list itself, so later AddItem calls show up in it and
                // changes made by callers alter it.
                return itemList;
            }
            else
            {
                return new List<string> { this.initialPath };
            }
        }
    }
}
