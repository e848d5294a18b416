namespace Selmerel.Core.Files
{
    /// <summary>
    /// Provider with no members of its own; all behaviour comes from the cloud base.
    /// </summary>
    public class FSFileProviderHierarchy : FSFileProviderCloudBase
    {
    }
}
