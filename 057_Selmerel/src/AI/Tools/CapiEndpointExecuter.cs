/*
 * Represents a CAPI endpoint artifact backed by a RestApiSet that is loaded lazily from the
 * deployment archive. Execute throws NotSupportedException on every call. GetSharedConnection
 * looks up the file's shared REST connection by name through the archive's shared items.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using System;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Selmerel.AI.Tools
{
    internal class CapiEndpointExecuter : ArtifactExecuterBase
    {
        private RestApiSet _capiFile;
        protected RestApiSet CapiFile => _capiFile ??= (RestApiSet)Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);

        public CapiEndpointExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
        {
        }

        public override CatalogArtifactType ArtifactType => CatalogArtifactType.CapiEndpoint;

        public override Task Execute(FunctionDefinition function)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws InvalidOperationException when the file names no shared connection. Otherwise the
        /// named shared action's item data must be a shared REST API connection, and its connect
        /// info is returned.
        /// </summary>
        private RestApiConnectInfo GetSharedConnection()
        {
            var sharedConnection = CapiFile.ApiSharedConnection;
            if (string.IsNullOrEmpty(sharedConnection))
            {
                throw new InvalidOperationException("Capi file does not have a shared connection");
            }

            var restConnection = ((DataflowItemDataSharedRestApiConnection)Archive.SharedItemsProvider.GetSharedAction(sharedConnection).ItemData).ApiConnectInfo;
            return restConnection;
        }
    }
}
