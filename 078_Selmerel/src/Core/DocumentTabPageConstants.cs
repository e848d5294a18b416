/*
 * Holds two string keys for artifact and connection tab pages.
 */
namespace Selmerel.Core
{
    public static class DocumentTabPageConstants
    {
        public const string ArtifactsTabPage = "ArtifactsTabPage";
        
        public const string ConnectionsTabPage = "ConnectionsTabPage";
    }
}
