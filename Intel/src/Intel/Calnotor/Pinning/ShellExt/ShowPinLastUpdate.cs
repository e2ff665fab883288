using System;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// A structure to use the items state buffer (ShowPin to exist or not and LastUpdate time to be able to delete old items
    /// </summary>
    public class ShowPinLastUpdate
    {
        public bool ShowPin { get; set; }
        /// <summary>
        /// Compared with UpdatePeriod to decide freshness; the minimum value marks the entry
        /// obsolete.
        /// </summary>
        public DateTime LastUpdate { get; set; }
    }
}
