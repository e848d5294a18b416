using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Base class for handlers that collect the artifact paths to deploy.
    /// </summary>
    public abstract class DeploymentHandlerBase
    {
        /// <summary>
        /// Gets the paths of the artifacts handled by this handler.
        /// </summary>
        /// <value>The paths of the artifacts handled by this handler.</value>
        protected readonly StringList ArtifactPaths;
        /// <summary>
        /// Returns a list of paths for deployable artifacts
        /// </summary>
        /// <returns>Returns a StringList of paths for deployable artifacts.</returns>
        public abstract StringList GetDeploymentArtifactPaths();

        /// <summary>
        /// The list is stored as given, not copied, so the caller and the handler share it.
        /// </summary>
        public DeploymentHandlerBase(StringList paths)
        {
            ArtifactPaths = paths;
        }
    }
}
