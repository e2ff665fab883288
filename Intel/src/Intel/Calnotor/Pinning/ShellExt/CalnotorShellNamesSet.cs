/*
 * Captions and item names shared by the context menu's Pin and Unpin entries, including the
 * disabled Pin entry.
 */
namespace Intel.Calnotor.Pinning.ShellExt
{
    public class CalnotorShellNamesSet
    {
        public const string PinAll = "Pin to Intel® Calnotor™ Memory";
        public const string PinAllId = "PinAll";

        public const string UnpinAll = "Unpin from Intel® Calnotor™ Memory";
        public const string UnpinAllId = "UnpinAll";
    }
}
