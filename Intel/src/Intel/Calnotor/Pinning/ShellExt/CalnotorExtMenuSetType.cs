namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Connect to internal pinning service/driver actions: Pin / Unpin
    /// </summary>
    public enum CalnotorExtMenuSetType
    {
        /// <summary>
        /// Values select whether a menu set performs a pin or an unpin.
        /// </summary>
        DoPin,
        DoUnpin
    }
}
