namespace Selmerel.Core.Versioning
{
    /// <summary>
    /// Defines option used to retrieve latest version of item. Used when versioning server is TFS.
    /// </summary>
    public enum VcGetType
    {
        /// <summary>
        /// Chooses which VcGetOptions value picks the version.
        /// </summary>
        Latest,
        ChangeSet,
        Date,
        Label
    }
}
