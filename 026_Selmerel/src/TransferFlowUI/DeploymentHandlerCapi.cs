using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Handles the deployment of CAPI flows together with their shared API connections
    /// </summary>
    internal class DeploymentHandlerCapi 
        : DeploymentHandlerBase
    {
        /// <summary>
        /// One controller is reused to register every shared connection this handler finds.
        /// </summary>
        private ResourceCatalogClientController ResourceCatalogClientController = new ResourceCatalogClientController();

        public DeploymentHandlerCapi(StringList paths) : base(paths)
        {
        }

        /// <summary>
        /// Returns a list of paths for deployable artifacts
        /// </summary>
        /// <returns>Returns a StringList of paths for deployable artifacts.</returns>
        public override StringList GetDeploymentArtifactPaths()
        {
            var deployableArtifactPaths = new StringList();
            foreach (var path in ArtifactPaths)
            {
                var sharedPath = FindAndAddSharedActionForCapi(path);
                // Each flow adds either nothing or exactly two paths: the flow and its shared
                // connection.
                deployableArtifactPaths.AddRange(sharedPath);
            }
            return deployableArtifactPaths;
        }

        /// <summary>
        /// Get a list of path to deploy for CAPI flows
        /// </summary>
        /// <param name="capiFlow"> path of the Api flow </param>
        /// <returns> shared file paths </returns>
        private StringList FindAndAddSharedActionForCapi(string capiFlow) 
        {
            var stringList = new StringList();
            // Without a project controller or a list of shared connections nothing can be paired,
            // so the flow is skipped.
            var sharedFiles = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
            if (sharedFiles == null)
            {
                return stringList;
            }

            // Files that do not parse as a RestApiSet are skipped and are not deployed.
            if (XmlConverter.XmlFileToClassObject(capiFlow, typeof(RestApiSet)) is not RestApiSet capi)
            {
                return stringList;
            }

            if (string.IsNullOrWhiteSpace(capi.ApiSharedConnection))
            {
                return stringList;
            }

            // The connection is matched by file name without extension, ignoring case, and the
            // first match wins when names repeat.
            var sharedFilePath = sharedFiles
                .FirstOrDefault(item =>
                    string.Equals(Path.GetFileNameWithoutExtension(item.Path), capi.ApiSharedConnection,
                        StringComparison.OrdinalIgnoreCase));

            // A flow whose named connection is not found is left out completely and is not
            // deployed without it.
            if (sharedFilePath != null)
            {
                stringList.Add(capiFlow);
                stringList.Add(sharedFilePath.Path);
                ResourceCatalogClientController.EnableFileAsCatalogItem(sharedFilePath.Path);
            }

            return stringList;
        }
    }
}
