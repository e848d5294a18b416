/*
 * Acts as the base server component for the resource catalog and passes artifact queries, updates,
 * deletes and profiling to a ResourceCatalogArtifactManager obtained from the host. Shared source
 * managers for delimited, fixed, database and Excel sources are built from the same item cache.
 * Starting the component starts the delimited, fixed and database managers, while the Excel
 * manager loads an artifact's shared action. The layout helpers read the first action of that
 * shared action to list its field names, and they flatten hierarchical layouts into one level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server;
using Selmerel.DataTransfer.Server.Components;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Log;
using RestSharp.Extensions;
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Server
{
    public class ServerComponentResourceCatalog : ServerComponentBase
    {
        /// <summary>
        /// Handler signature that receives the API dataflows that were added or modified, together
        /// with the catalog artifacts that were deleted.
        /// </summary>
        public delegate void CatalogSourceApiFlowsModified(IEnumerable<RDataflowDocument> newApiFlows,
            IEnumerable<ResourceCatalogArtifact> deletedApiFlows);

        public CatalogSourceApiFlowsModified OnCatalogSourceFlowsAddedModified;

        #region declaration

        private readonly CatalogSharedDelimitedSourceManager _catalogSharedDelimitedSourceManager;
        private readonly CatalogSharedExcelSourceManager _catalogSharedExcelSourceManager;
        private readonly CatalogSharedFixedSourceManager _catalogSharedFixedSourceManager;
        private readonly CatalogSharedDatabaseSourceManager _catalogSharedDatabaseSourceManager;
        private readonly ResourceCatalogArtifactManager _resourceCatalogArtifactManager;

        #endregion

        /// <summary>
        /// The constructor is protected, so the component can only be created through a derived
        /// class.
        /// </summary>
        protected ServerComponentResourceCatalog(IServerComponentHost host,
            IServerComponentDbItemCache serverComponentDbItemCache) :
            base(host)
        {
            _resourceCatalogArtifactManager = ResourceCatalogArtifactManager.GetResourceCatalogArtifactManager(Host);

            _catalogSharedDatabaseSourceManager =
                new CatalogSharedDatabaseSourceManager(host, serverComponentDbItemCache);
            _catalogSharedDelimitedSourceManager =
                new CatalogSharedDelimitedSourceManager(host, serverComponentDbItemCache);
            _catalogSharedExcelSourceManager = new CatalogSharedExcelSourceManager(host, serverComponentDbItemCache);
            _catalogSharedFixedSourceManager = new CatalogSharedFixedSourceManager(host, serverComponentDbItemCache);
        }

        protected override void OnStart()
        {
            _catalogSharedDelimitedSourceManager.Start();
            _catalogSharedFixedSourceManager.Start();
            _catalogSharedDatabaseSourceManager.Start();
        }

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.ResourceCatalog;

        /// <summary>
        /// getActiveOnly defaults to true, so without an argument only active artifacts are
        /// requested from the manager.
        /// </summary>
        public List<ResourceCatalogArtifact> GetAllArtifacts(bool getActiveOnly = true) =>
            _resourceCatalogArtifactManager.GetAllArtifacts(getActiveOnly);

        /// <summary>
        /// Builds a filter that sets only the deployment id and leaves every other criterion at its
        /// default.
        /// </summary>
        protected ICollection<ResourceCatalogArtifact> GetArtifactsByDeploymentId(long deploymentId)
        {
            var filter = new CatalogArtifactFilter { DeploymentId = deploymentId };
            return _resourceCatalogArtifactManager.GetArtifactsUsingFilter(filter);
        }

        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter)
        {
            return _resourceCatalogArtifactManager.GetArtifactsUsingFilter(filter);
        }

        protected List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter) =>
            _resourceCatalogArtifactManager.SearchArtifacts(catalogArtifactWebFilter);

        public Fields UpdateFieldDescription(FieldsDTO fieldsDto) => _resourceCatalogArtifactManager.UpdateFieldDescription(fieldsDto);

        public void UpdateFieldDescriptionBulk(List<FieldsDTO> fieldsDto) => _resourceCatalogArtifactManager.UpdateFieldDescriptionBulk(fieldsDto);

        public bool UpdateHierarchicalFieldDescription(List<HierachialLayoutField> fields, long artifactId) =>
            _resourceCatalogArtifactManager.UpdateHierachicalFieldDescription(fields, artifactId);

        protected int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter) =>
            _resourceCatalogArtifactManager.GetTotalCountForFilter(catalogArtifactWebFilter);

        protected ResourceCatalogArtifact GetArtifactById(long id) =>
            _resourceCatalogArtifactManager.GetArtifactById(id);

        public ResourceCatalogArtifact GetArtifactByPath(string path) =>
            _resourceCatalogArtifactManager.GetArtifactByPath(path);

        /// <summary>
        /// Reads the artifact's file from its deployment archive fully into memory and decodes the
        /// bytes with Encoding.Default. That encoding depends on the runtime: UTF-8 on .NET Core
        /// and later, and the system ANSI code page on .NET Framework.
        /// </summary>
        public string GetArtifactXmlByPath(string path)
        {
            var artifact = GetArtifactByPath(path);
            var archive = Host.GetArchive(artifact.DeploymentId);
            using var stream = archive.CreateArchiveItemReadStream(artifact.FilePath.Path);
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            var byteData = memory.ToArray();
            return Encoding.Default.GetString(byteData);
        }

        /// <summary>
        /// Runs the full deployment-id filter query and only tests whether it returned any
        /// artifact.
        /// </summary>
        public bool DoesArtifactExist(long deploymentId) => GetArtifactsByDeploymentId(deploymentId).Count() > 0;

        protected int DeleteArtifactByPath(string path) => _resourceCatalogArtifactManager.DeleteArtifactByPath(path);

        protected long UpdateArtifact(ResourceCatalogArtifactUpdateModel model) =>
            _resourceCatalogArtifactManager.UpdateCatalogArtifact(model);

        protected long UpdateArtifactTitle(ResourceCatalogArtifactUpdateTitleModel model) =>
            _resourceCatalogArtifactManager.UpdateCatalogArtifactTitle(model);

        public void DeleteArtifactsFromCatalog(Deployment deployment) =>
            _resourceCatalogArtifactManager.DeleteResourceCatalogArtifactsByDeploymentId(deployment);

        protected ProfileStatusDTO GetProfileStatus(ResourceCatalogArtifact artifact) =>
            _resourceCatalogArtifactManager.GetProfileAndStatus(artifact);

        protected string GenerateProfileAndQuality(ResourceCatalogArtifact artifact) =>
            _resourceCatalogArtifactManager.GenerateProfileAndQuality(artifact);

        /// <summary>
        /// Takes the first action of the shared action as the source, and a null entry there is
        /// reported as a CPException with the source-not-found message.
        /// </summary>
        protected IFlowItemData GetSourceItemData(ResourceCatalogArtifact artifact)
        {
            var action = _catalogSharedExcelSourceManager.LoadSharedAction(artifact);

            if (action.Actions[0] == null)
                throw new CPException(Localizable.Messages.SourceActionNotFound.Text);

            return action.Actions[0].ItemData;
        }

        /// <summary>
        /// Returns the outbound meta of the item data that belongs to the shared action's first
        /// action.
        /// </summary>
        protected IMetaObject GetSharedActionMeta(ResourceCatalogArtifact artifact)
        {
            var action = _catalogSharedExcelSourceManager.LoadSharedAction(artifact);
            var source_ItemData = action.Actions[0].ItemData;
            var sourceMeta = source_ItemData.GetOutboundMeta();
            return sourceMeta;
        }

        /// <summary>
        /// Picks the field list by artifact kind. A null first action gives an empty array, and
        /// hierarchical layout models give flattened names. Any other kind gives the display meta
        /// element names in element order, or an empty array when there is no display meta.
        /// </summary>
        protected string[] GetDisplayLayoutFields(ResourceCatalogArtifact artifact)
        {
            var v = _catalogSharedExcelSourceManager.LoadSharedAction(artifact);

            if (v.Actions[0] == null)
            {
                return Array.Empty<string>();
            }

            if (artifact.ArtifactType == CatalogArtifactType.HierarchicalLayoutModel)
            {
                return GetHierarchicalLayoutFlattenedFields(v);
            }

            var meta = v.Actions[0].ItemData.GetDisplayMeta();

            if (meta == null)
            {
                return Array.Empty<string>();
            }

            // The array is sized from the element count, so each index holds the name of the
            // element at the same position.
            var fieldNames = new string[meta.Elements.Count];

            for (int index = 0; index < fieldNames.Length; index++)
            {
                var fieldName = meta.GetElementAt(index).Name;
                fieldNames[index] = fieldName;
            }

            return fieldNames;
        }

        /// <summary>
        /// Only a DataflowItemDataSource has a layout to flatten, so any other item data gives an
        /// empty array.
        /// </summary>
        private string[] GetHierarchicalLayoutFlattenedFields(SharedAction sharedAction)
        {

            var source = sharedAction.Actions[0].ItemData as DataflowItemDataSource;

            if (source is null)
            {
                return Array.Empty<string>();
            }

            var layout = source.Layout.GetFlattenedLayout();

            var flattenedLayoutFieldsName = new List<string>();
            layout.Fields.ForEach(field =>
            {
                // Remove the prefix from the flattened field name
                if (field.Name == null) return;
                // Drops everything up to and including the first dot, and a name with no dot
                // becomes an empty string. For example, "Order.Items.Price" becomes "Items.Price"
                // and then "Items__Price", while "Order" becomes "". The new name is written back
                // to field.Name on the layout returned by GetFlattenedLayout.
                int lastIndex = field.Name.IndexOf(".", StringComparison.Ordinal);
                field.Name = lastIndex >= 0 ? field.Name.Substring(lastIndex + 1) : string.Empty;

                //Replace '.'(dot) with '__'(double underscore) to maintain the hierarchy
                field.Name = field.Name.Replace(".", "__");

                // Names are added in the flattened layout's field order, and fields with a null
                // name were skipped above, so they do not appear.
                flattenedLayoutFieldsName.Add(field.Name);
            });

            return flattenedLayoutFieldsName.ToArray();
        }

        protected DataProfileDTO GetProfile(ResourceCatalogArtifact artifact) =>
            _resourceCatalogArtifactManager.GetDataProfile(artifact);

        /// <summary>
        /// A missing job becomes an exception with the job-status-not-found message, so this method
        /// never returns null.
        /// </summary>
        protected JobInfo GetProfileAndQualityJob(ResourceCatalogArtifact artifact)
        {
            var job = _resourceCatalogArtifactManager.GetProfileAndQualityJobInfo(artifact);
            if (job is null)
            {
                throw new Exception(Localizable.Messages.JobStatusNotFound.Text);
            }

            return job;
        }
    }
}
