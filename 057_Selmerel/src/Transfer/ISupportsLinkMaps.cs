namespace Selmerel.Transfer
{
    /// <summary>
    /// Objects that can contain inbound and outbound links to other objects.
    /// </summary>
    public interface ISupportsLinkMaps
    {
        /// <summary>
        /// Gets paths of objects that can link to this object.
        /// </summary>
        string[] GetMappableIncomingPaths();

        /// <summary>
        /// Updates metadata using the refresh infos.
        /// </summary>
        void RefreshMeta(MetaRefreshInfo[] refreshInfos);
    }
}
