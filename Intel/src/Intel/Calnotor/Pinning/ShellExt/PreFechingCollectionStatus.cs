/*
 * States a prefetch collection passes through while PreFetchingItemsCollector builds it.
 */
namespace Intel.Calnotor.Pinning.ShellExt
{
    public enum PreFechingCollectionStatus
    {
        Proccessing,

        ReadyToRead,

        NotToUse
    }
}
