/*
 * Keeps the data model cache in step with resource catalog artifacts instead of the deployment
 * table. Each artifact is mapped into a VirtualDataModelInfo built from its id, artifact path,
 * relative file path and deployment id. Deleted artifacts are handled before new ones, and only
 * new ones get an archive path resolved through the host. Status updates through UpdateModelStatus
 * are switched off for these models.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AdmServer
{
    /// <summary>
    /// For Data Stack we need to manage data model loading directly from the Resource catalog
    /// because we won't have all deployments in deployment table.
    /// </summary>
    internal class AdmDataModelCacheCatalog : AdmDataModelCache
    {
	    private readonly ServerComponentProjectDeployment _ServerComponentProjectDeployment;

		public AdmDataModelCacheCatalog(IServerComponentHost host, AdmDbServer server, ServerComponentProjectDeployment serverComponentProjectDeployment) : base(host, server, serverComponentProjectDeployment)
        {
			_ServerComponentProjectDeployment = serverComponentProjectDeployment;
		}

        public override void RefreshArtifacts(IEnumerable<ResourceCatalogArtifact> newItems,
            IEnumerable<ResourceCatalogArtifact> deleted)
        {
            // Deletions run before additions, so an id that appears in both lists is handled as
            // new last.
            deleted.ForEach(d=>ProcessDeletedModel(GetDataModelInfo(d, false)));
            newItems.ForEach(n=>ProcessNewModel(GetDataModelInfo(n, true)));
        }

		/// <summary>
		/// Left empty, so any status update requested through this hook does nothing for
		/// catalog-backed models.
		/// </summary>
		protected override void UpdateModelStatus(VirtualDataModelInfo dataModel, bool setDataModel = true)
		{
            //We don't want to update status for data models in catalog
		}

		/// <summary>
		/// fetchArchive is false for deleted artifacts, so no archive lookup is made for models
		/// being removed.
		/// </summary>
		private VirtualDataModelInfo GetDataModelInfo(ResourceCatalogArtifact artifact, bool fetchArchive)
        {
            var dataModel = new VirtualDataModelInfo
            {
                Id = artifact.Id,
                Status = null,
                IsActive = true,
                Name = artifact.ArtifactPath,
                VirtualDataModelName = artifact.FilePath.RelativePath,
                PauseCaching = false,
                CacheDbInfo = null,
                ConfigFilePath = null,
                CacheDataflowsDirectory = null,
                ServerName = null,
                TraceSessionId = 0,
                DeploymentConfigId = artifact.DeploymentId,
                Host = null,
                Archive = null,
                AllowUsers = null
            };

            if (!fetchArchive) return dataModel;

            var archive = Host.GetArchive(artifact.DeploymentId);
            // A missing archive gives a FilePath built from a null path rather than an exception
            // here.
            dataModel.ArchiveFilePath = new FilePath(archive?.Path);
            return dataModel;
        }
    }
}
