namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Basing on chosen CalnotorExtMenuSetType maps internal Pinning ShellExtension handlers to Context manu items
    /// </summary>
    public interface IOnClickActionProvider
    {
        /// <summary>
        /// Binds pin or unpin handlers to the items of the given menu set.
        /// </summary>
        void OnClickActionsSet(CalnotorExtMenuSet menuSet);
    }
}
