namespace Selmerel.Core.Versioning
{
    /// <summary>
    /// Defines actions used to resolve version control conflicts
    /// </summary>
    public enum ConflictAction
    {
        /// <summary>
        /// Choice made by the user, applied through IVcProvider.ResolveConflict.
        /// </summary>
        None,
        OverwriteWritableFile,
        AutoMerge,
        Merge,
        KeepLocalVersion,
        TakeServerVersion,
    }
}
