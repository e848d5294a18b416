/*
 * Serializable cluster description whose DisplayName defaults to "Unknown" and whose server path
 * mapping list starts empty rather than null.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class ClusterInfo
    {
        public string DisplayName { get; set; } = DefaultClusterName;
        public string FullName { get; set; }
        public ServerPathMappingList ServerPathMappings { get; set; } = new ServerPathMappingList();
        public const string DefaultClusterName = "Unknown";
    }
}
