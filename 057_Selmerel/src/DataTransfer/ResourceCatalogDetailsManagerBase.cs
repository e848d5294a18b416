/*
 * Builds resource catalog artifacts from files deployed with a project, and keeps the catalog
 * tables in step with them. AddArtifactToCatalog loads the deployed document from the deployment's
 * archive and builds and verifies a catalog document from the file path. It then turns that into
 * artifacts through the overridable CreateArtifacts and saves each one. SaveArtifact either
 * overwrites an artifact at the same path or inserts a new one, then rebuilds field rows for
 * source types. Each insert, update or delete is published on the MassTransit bus for the host
 * tenant, and progress and failures go to the deployment's job trace session.
 */
using Selmerel.AI.Tools;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.DataTransfer.Utils;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.DataTransfer
{
    using Server;
    using Server.Components;
    using Server.ResourceCatalog;

    /// <summary>
    /// Subclasses decide which extensions they handle through FileTypes and how a file maps to an
    /// artifact type. The persisters below are built once per instance and share the same host.
    /// </summary>
    internal abstract class ResourceCatalogDetailsManagerBase
    {
        protected readonly ResourceCatalogPathHandler _ArtifactPathHandler;
        protected readonly ResourceCatalogArtifactPersister _ArtifactPersister;
        protected readonly ArtifactVersionManager _ArtifactVersionManager;
        protected readonly IServerComponentHost Host;
        private readonly CatalogInfoVerifier _CatalogInfoVerifier;

        protected ResourceCatalogDetailsManagerBase(IServerComponentHost host)
        {
            Host = host;
            _ArtifactPersister = new(Host);
            _ArtifactPathHandler = new();
            _CatalogInfoVerifier = new();
            // The version manager is given the same persister instance, so _ArtifactPersister has
            // to be created before it.
            _ArtifactVersionManager = new(Host, _ArtifactPersister);
        }

        /// <summary>
        /// Extensions checked by DoesFileTypeMatch; when deleting a deployment, only artifacts with
        /// one of these extensions are removed from storage.
        /// </summary>
        protected abstract IEnumerable<FileType> FileTypes { get; }

        /// <summary>
        /// Gets a value indicating whether the catalog manager can be used as an AI agent tool.
        /// </summary>
        /// <value>
        /// A <see cref="bool"/> value that indicates whether the catalog manager can be used as an AI agent tool.
        /// The default setting is <see langword="true"/>, which allows the catalog manager to be used as an AI agent tool.
        /// </value>
        public virtual bool CanBeUsedAsAiTool => true;

        protected abstract CatalogArtifactType GetArtifactType(string filePath, long deploymentId);

        public void DeleteArtifactsFromCatalog(long deploymentId)
        {
            // Every artifact of the deployment is fetched, whatever its file type.
            var artifacts = _ArtifactPersister.GetArtifactsByDeploymentId(deploymentId).ToList();

            // With nothing stored for the deployment, no messages are published and
            // OnArtifactsDeleted is not called.
            if (!artifacts.Any()) return;

            DeleteArtifactsFromCatalog(artifacts);

            // The Delete messages and the hook below cover the full list, including artifacts that
            // the extension filter kept from being deleted.
            artifacts.ForEach(
                artifact =>
                {
                    JaldaLinContext.MassTransitBus.Publish(new PersistableItemChangeMessage
                    {
                        Id = artifact.Id,
                        TenantName = Host.Name,
                        ChangeType = PersistableItemChangeType.Delete,
                        TableName = PersistableTableBaseExtensionMethods.GetTableName<ResourceCatalogArtifact>(),
                        SerializedItem = artifact.ClassObjectToXml()
                    });
                });

            OnArtifactsDeleted(artifacts);
        }

        /// <summary>
        /// Hook that runs after the delete messages are published; the base version does nothing.
        /// </summary>
        protected virtual void OnArtifactsDeleted(List<ResourceCatalogArtifact> artifacts)
        {

        }

        private void DeleteArtifactsFromCatalog(IEnumerable<ResourceCatalogArtifact> artifacts)
        {
            // Keeps only artifacts whose file extension is one of FileTypes, so a manager never
            // removes another manager's artifacts.
            var filteredArtifacts = artifacts
                                    .Where(artifact => DoesFileTypeMatch(artifact.FilePath.Path))
                                    .ToList();

            if (!filteredArtifacts.Any()) return;

            filteredArtifacts.ForEach(artifact => _ArtifactPersister.DeleteArtifact(artifact));
        }

        /// <summary>
        /// Dashboard path: the loaded document is treated as a dataflow document that produces its
        /// own catalog document. Unlike AddArtifactToCatalog, it writes no job traces and saves no
        /// artifact versions. Any exception is raised only as a ProjectDeployment error event.
        /// </summary>
        protected void SaveDashboardArtifact(FilePath filePath, Deployment deployment)
        {
            try
            {
                var document = LoadDocument(filePath.Path, deployment);
                var catalogInfo = (document as RDataflowDocument).GenerateNewDhdCatalogDocument();
                var artifacts = CreateArtifacts(filePath, document, catalogInfo, deployment);
                SaveArtifacts(artifacts, deployment);
            }
            catch (Exception e)
            {
                Host.RaiseErrorEvent(new ErrorInfo(e), ServerComponentTypes.ProjectDeployment.ToString());
            }
        }

        // This method adds an artifact to the catalog and saves it to the artifact DB.
        public virtual void AddArtifactToCatalog(FilePath filePath, Deployment deployment, string? projectFilePath = null)
        {
            try
            {
                // The deployment-relative path is used only in the trace messages.
                var deploymentFilePath = _ArtifactPathHandler.GetDeploymentFilePath(filePath.Path, deployment.Name);

                WriteJobTrace(string.Format(Localizable.Messages.CatalogProcessingFileP0.Text, deploymentFilePath), deployment.TraceSessionId);

                // Files with the cal extension are never loaded, so CreateArtifacts and
                // BuildAiToolSignature receive a null document for them. The enum name is
                // lower-cased, and the match ignores case anyway.
                var document = filePath.Path.EndsWith($".{FileType.cal}".ToLower(), StringComparison.OrdinalIgnoreCase)
                     ? null
                     : LoadDocument(filePath.Path, deployment);

                // Catalog info comes from the file path and optional project path, not from the
                // document contents.
                var catalogInfo = CreateTempCatalogDocument(filePath, projectFilePath);
                
                WriteJobTrace(string.Format(Localizable.Messages.VerifyingFileP0.Text, deploymentFilePath), deployment.TraceSessionId);
                
                // Verification must pass before any artifact is created; a thrown error skips
                // saving and is handled by the general catch.
                _CatalogInfoVerifier.ThrowIfCatalogInfoHasErrors(catalogInfo);
                
                WriteJobTrace(string.Format(Localizable.Messages.CreatingArtifactsFromFile.Text, deploymentFilePath), deployment.TraceSessionId);
                
                var artifacts = CreateArtifacts(filePath, document, catalogInfo, deployment);
                
                SaveArtifacts(artifacts, deployment);

                // Runs only after every artifact has been saved; if saving throws, no versions are
                // written.
                _ArtifactVersionManager.SaveArtifactVersions(catalogInfo, artifacts);
            }
            catch (ArtifactNotMarkedForCatalogException e)
            {
                // This case is only a warning in the trace; no error event is raised.
                WriteJobTrace(e.Message, deployment.TraceSessionId, TraceSeverity.Warning);
            }
            catch (Exception exception)
            {
                // Other failures are traced as errors and raised as error events but not rethrown,
                // so a deployment can continue with its next file.
                WriteJobTrace(exception.Message, deployment.TraceSessionId, TraceSeverity.Error);
                Host.RaiseErrorEvent(new ErrorInfo(exception), ServerComponentTypes.ProjectDeployment.ToString());
            }
        }

        /// <summary>
        /// Name is the file name made valid, and Namespace comes from the catalog form of the path
        /// plus the optional project path. Description and DisplayName are left at whatever
        /// CatalogDocument.Create supplies.
        /// </summary>
        private CatalogDocument CreateTempCatalogDocument(FilePath filePath, string? projectPath)
        {
            var catalogInfo = CatalogDocument.Create();
            var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath.Path);

            catalogInfo.Name = _ArtifactPathHandler.GetValidArtifactName(FilePath.GetFileName(filePath.Path));
            catalogInfo.Namespace = _ArtifactPathHandler.GetValidArtifactNamespace(catalogFilePath, projectPath);
            catalogInfo.ArtifactFileType = FilePath.GetFileType(filePath.Path);

            return catalogInfo;
        }

        private bool CatalogFileExistInCar(string filePath, Deployment deployment)
        {
            // Throws ServerException when the host has no archive for the deployment.
            var archive = Host.GetArchive(deployment.Id) ?? throw new
                ServerException(Localizable.Strings.CatalogManagerArchiveNotFoundForDeployment);

            return archive.DoesFileExist(filePath);
        }

        public void SaveArtifacts(IEnumerable<ResourceCatalogArtifact> artifacts, Deployment deployment)
        {
            // Saves in enumeration order; each save writes its own processing and deployed traces.
            artifacts.ForEach(artifact => SaveArtifact(artifact, deployment));
        }

        /// <summary>
        /// Fails in two ways: a ServerException when the deployment has no archive, and a
        /// ResourceCatalogDeployedDocumentNotFoundException when the loaded object is null or not
        /// an ObservedDocument.
        /// </summary>
        protected ObservedDocument LoadDocument(string filePath, Deployment deployment)
        {
            var archive = Host.GetArchive(deployment.Id) ??
                          throw new ServerException(Localizable.Strings.CatalogManagerArchiveNotFoundForDeployment);

            var document = GetDocument(filePath, archive) as ObservedDocument ??
                           throw new ResourceCatalogDeployedDocumentNotFoundException(filePath, deployment.Name);

            return document;
        }

        private object GetDocument(string filePath, IArchive archive)
        {
            // The document is resolved through the archive's project context, so paths are read
            // inside the deployed archive.
            return ObservedDocument.Load(filePath, archive.GetProjectContext(), false, null);
        }

        /// <summary>
        /// Saves the field, then reads it back by name, data type text and catalog id, returning
        /// the stored id or null when the read finds nothing.
        /// </summary>
        private Guid? CraeteField(string fieldName, DataType dataType, FieldsPersister fieldsPersister, long id, Guid? FieldId)
        {
            var field = new Fields(fieldName, dataType.ToString(), id, FieldId);
            fieldsPersister.SaveField(field);
            var savedField = fieldsPersister.GetFieldByNameAndDataTypeAndCatalogId(fieldName, dataType.ToString(), id);
            return savedField?.Id;
        }

        private void CreateResourceCatalogGlossaryIfNotExists(Guid? extractedFieldId, ResourceCatalogGlossaryPersister resourceCatalogGlossaryPersister, ResourceCatalogArtifact artifact)
        {
            // Without a field id, no glossary entry can be linked.
            if (!extractedFieldId.HasValue)
                return;

            var glossary = resourceCatalogGlossaryPersister.GetItemByFieldIdAndArtifactId(extractedFieldId, artifact.Id);

            // An existing entry for this field and artifact pair is left as it is, so repeated
            // calls add no duplicates.
            if (glossary == null)
            {
                var resourceCatalogGlossary = new ResourceCatalogGlossary
                {
                    ResourceCatalogArtifactId = artifact.Id,
                    FieldId = extractedFieldId,
                    ElementType = null,
                    GlossaryId = null
                };

                resourceCatalogGlossaryPersister.SaveArtifactGlossary(resourceCatalogGlossary, true);
            }
        }

        /// <summary>
        /// Rebuilds the flat field rows: old rows for the artifact are deleted, then one row is
        /// added per layout element in index order, each with a fresh Guid.
        /// </summary>
        private void FillFieldsTable(IMetaObject meta, ResourceCatalogArtifact artifact)
        {
            var fieldsPersister = new FieldsPersister(Host);
            var resourceCatalogGlossaryPersister = new ResourceCatalogGlossaryPersister(Host);
            var dataFlowLayout = meta;
            var fields = new string[dataFlowLayout.Elements.Count];

            // Deleting first means a redeploy replaces fields instead of adding to them.
            fieldsPersister.DeleteFieldsByArtifactID(artifact.Id);

            for (int i = 0; i < fields.Length; i++)
            {
                var fieldName = dataFlowLayout.GetElementAt(i).Name;
                var dataType = dataFlowLayout.GetElementAt(i).DataType;

                CraeteField(fieldName, dataType, fieldsPersister, artifact.Id, Guid.NewGuid());
            }
        }

        /// <summary>
        /// Like FillFieldsTable, but each field id is taken from the stored hierarchical layout
        /// with the same path. This lets flat and hierarchical rows share ids. A name with no match
        /// gets a null id.
        /// </summary>
        private void FillFieldsTableForHierarchicalLayout(IMetaObject meta, ResourceCatalogArtifact artifact, HierarchicalFields hierarchicalFields)
        {
            var fieldsPersister = new FieldsPersister(Host);
            var resourceCatalogGlossaryPersister = new ResourceCatalogGlossaryPersister(Host);
            var dataFlowLayout = meta;

            fieldsPersister.DeleteFieldsByArtifactID(artifact.Id);

            for (int i = 0; i < meta.Elements.Count; i++)
            {
                var fieldName = dataFlowLayout.GetElementAt(i).Name;
                var dataType = dataFlowLayout.GetElementAt(i).DataType;

                var fieldId = FindIdByPathRecursive(hierarchicalFields.FieldLayout, fieldName);

                CraeteField(fieldName, dataType, fieldsPersister, artifact.Id, fieldId);
            }
        }

        /// <summary>
        /// Depth-first search where a node is checked before its children, and the first exact,
        /// case-sensitive path match wins. Example: for [X with child Y, Z], a search for Y's path
        /// returns Y's id before Z is visited. It returns null when nothing matches or the list is
        /// empty.
        /// </summary>
        private Guid? FindIdByPathRecursive(List<HierachialLayoutField> fields, string fieldName)
        {
            foreach (var field in fields)
            {
                if (field.Path == fieldName)
                {
                    return field.Id;
                }

                var id = FindIdByPathRecursive(field.Children, fieldName);
                if (id != null)
                {
                    return id;
                }
            }

            return null;
        }

        private void SaveArtifact(ResourceCatalogArtifact artifact, Deployment deployment)
        {
            // Source types whose layouts get flat field rows.
            var fieldSupportedArtifacts = new List<CatalogArtifactType>
                    {
                        CatalogArtifactType.DelimitedSource,
                        CatalogArtifactType.FixedLengthSource,
                        CatalogArtifactType.ExcelSource,
                        CatalogArtifactType.DatabaseSource,
                        CatalogArtifactType.StoredProcedure                        
                    };
            // Types that get hierarchical field rows as well as flat rows.
            var hierachialLayoutSupportedArtifacts = new List<CatalogArtifactType>
                    {
                        CatalogArtifactType.HierarchicalFile,                        
                    };

            WriteJobTrace(artifact.GetProcessingMessage(), deployment.TraceSessionId);

            // True means an artifact with the same path already existed and was updated. In that
            // case the insert, the Add message and the hook are skipped, but the field rows below
            // are still rebuilt.
            var artifactSaved = HandleDuplicateArtifacts(artifact, deployment);

            if (!artifactSaved)
            {
                _ArtifactPersister.SaveArtifact(artifact, deployment.CreatedBy);

                JaldaLinContext.MassTransitBus.Publish(new PersistableItemChangeMessage
                {
                    Id = artifact.Id,
                    TenantName = Host.Name,
                    ChangeType = PersistableItemChangeType.Add,
                    TableName = PersistableTableBaseExtensionMethods.GetTableName<ResourceCatalogArtifact>(),
                    SerializedItem = artifact.ClassObjectToXml()
                });

                // Called only for newly inserted artifacts, not for overwrites.
                OnArtifactAddedToCatalog(artifact, deployment);
            }

            var artifactType = artifact.ArtifactType;
            IMetaObject meta = new MetaObject();
            if (fieldSupportedArtifacts.Contains(artifactType))
            {
                // All flat source types load their shared action through the Excel source manager;
                // the display meta supplies the field list.
                var sharedAction = LoadSharedAction(artifact);
                meta = sharedAction.ItemData.GetDisplayMeta();
                FillFieldsTable(meta, artifact);
            }
            else if (hierachialLayoutSupportedArtifacts.Contains(artifactType))
            {
                var sharedAction = CatalogSharedSourceHelpers.LoadSharedAction(artifact, Host);

                // Nothing is written unless the shared action is a dataflow item whose layout is a
                // ReportLayout.
                if (sharedAction.ItemData is DataflowItemDataUd dataflowSharedAction
                     && dataflowSharedAction.Layout is ReportLayout layout)
                {
                    // Order matters: hierarchical rows are saved first and read back, so the flat
                    // field rows built from the flattened meta can reuse their ids.
                    FillHierarchicalFieldsTable(layout, artifact);
                    var flattenedModel = layout.Meta.GetFlattenedObject();
                    var hierarchicalFieldPersister = new HierarchicalFieldPersister(Host);
                    HierarchicalFields hierarchicalFields = hierarchicalFieldPersister.GetHierarchicalFieldsByArtifactId(artifact.Id);
                    FillFieldsTableForHierarchicalLayout(flattenedModel, artifact, hierarchicalFields);
                }
            }


            // The final trace's severity comes from the artifact itself.
            WriteJobTrace(artifact.GetDeployedMessage(), deployment.TraceSessionId, artifact.GetDeployedServerity());
        }

        protected virtual void OnArtifactAddedToCatalog(ResourceCatalogArtifact artifact, Deployment deployment)
        {
        }

        private void FillHierarchicalFieldsTable(ReportLayout reportLayout, ResourceCatalogArtifact artifact)
        {
            var hierarchicalFieldPersister = new HierarchicalFieldPersister(Host);

            // Existing hierarchical rows are removed first, so each artifact keeps one saved
            // layout built from the current report layout.
            hierarchicalFieldPersister.DeleteHierarchicalFieldByArtifactID(artifact.Id);

            HierarchicalFields hierarchicalFields = new HierarchicalFields(reportLayout, artifact.Id);            

            hierarchicalFieldPersister.SaveHierarchicalField(hierarchicalFields);
        }

        private SharedAction LoadSharedAction(ResourceCatalogArtifact artifact)
        {
            // Needs Host to be a TransferServer for its item cache; any other host makes this cast
            // throw InvalidCastException.
            var transferServer = (TransferServer)Host;
            var component = new CatalogSharedExcelSourceManager(Host, transferServer.ServerComponentDbItemCache);

            return component.LoadSharedAction(artifact);
        }

        protected virtual bool HandleDuplicateArtifacts(ResourceCatalogArtifact artifact, Deployment deployment)
        {
            // Duplicates are found by artifact path alone, so a file from another deployment with
            // the same path overwrites the earlier artifact.
            var existingArtifact = _ArtifactPersister.GetArtifactByArtifactPath(artifact.ArtifactPath);

            // False tells SaveArtifact to insert a new artifact.
            if (existingArtifact == null) return false;

            var existingArtifactDetployment = Host.GetDeployment(existingArtifact.DeploymentId).Name;

            // Warns with the path, the deployment that owned it before, and the one taking it
            // over.
            WriteJobTrace(string.Format(Localizable.Messages.OverwritingArtifactWarningMessage.Text,
                          artifact.ArtifactPath,
                          existingArtifactDetployment,
                          deployment.Name),
                          deployment.TraceSessionId,
                          TraceSeverity.Warning);

            _ArtifactPersister.UpdateArtifact(artifact, existingArtifact);

            JaldaLinContext.MassTransitBus.Publish(new PersistableItemChangeMessage
            {
                Id = artifact.Id,
                TenantName = Host.Name,
                ChangeType = PersistableItemChangeType.Update,
                TableName = PersistableTableBaseExtensionMethods.GetTableName<ResourceCatalogArtifact>(),
                SerializedItem = artifact.ClassObjectToXml()
            });

            // True tells SaveArtifact not to insert it again.
            return true;
        }

        public bool DoesFileTypeMatch(string filePath)
        {
            string extension = FilePath.GetExtension(filePath);

            // Compares the path's extension with each FileType's extension, ignoring case; an
            // empty FileTypes set never matches.
            return FileTypes.Any(ft => string.Equals(extension, ft.GetExtention(), StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// The base version returns exactly one artifact per file; overrides may return more.
        /// GetProjectCatalogId throws when the deployment has no project catalog. Inside
        /// AddArtifactToCatalog, that failure is caught and reported.
        /// </summary>
        protected virtual IEnumerable<ResourceCatalogArtifact> CreateArtifacts(
                        FilePath filePath,
                        ObservedDocument document,
                        CatalogDocument catalogInfo,
                        Deployment deployment)
        {
            var artifactType = GetArtifactType(filePath.Path, deployment.Id);

            var artifactPath = _ArtifactPathHandler.GetArtifactPath(catalogInfo.Name, catalogInfo.Namespace);

            // Null when the document is null or provides no description.
            var longDescription = (document as IProvidesDocumentDescription)?.GetDescription();

            return new ResourceCatalogArtifact[] {
                new() {
                    Name = catalogInfo.Name,
                    ArtifactPath = artifactPath,
                    ArtifactType = artifactType,
                    AiCategory = ResourceCatalogArtifact.GetAiCategoryFromType(artifactType),
                    DeploymentId = deployment.Id,
                    Description = catalogInfo.Description,
                    FilePath = filePath,
                    ProfileQualityInfo = new ProfileQualityInfo { DataQualityRuleList = Localizable.Strings.ShouldHaveXml },
                    CreatedBy = deployment.CreatedBy,
                    UpdatedBy = deployment.UpdatedBy,
                    CreateDtTm = deployment.CreateDtTm,
                    UpdateDtTm = deployment.UpdateDtTm,
                    LongDescription = longDescription,
                    AIToolSignature = CanBeUsedAsAiTool ? BuildAiToolSignature(document, artifactPath, catalogInfo) : null,
                    ProjectCatalogId = GetProjectCatalogId(deployment)
                }};
        }

        /// <summary>
        /// Queries at most one project catalog for the deployment, on a connection that is disposed
        /// when the method returns. It throws ServerException when none is found.
        /// </summary>
        protected Guid GetProjectCatalogId(Deployment deployment)
        {
            var projectPersister = new DbPersister2<ProjectCatalog>(Host.DbInfo, true);

            using var connection = Host.DbInfo.CreateAndOpenConnection();
            var filter = new ProjectCatalogFilter { DeploymentId = deployment.Id, MaxItems = 1 };

            var projects = projectPersister.Query(filter, connection).ToList();

            if(projects == null || projects.Count == 0)
            {
                throw new ServerException("Project catalog not found for deployment " + deployment.Name);
            }

            return projects[0].Id;
        }

        protected virtual FunctionDefinition BuildAiToolSignature(ObservedDocument document, string artifactPath, CatalogDocument catalogInfo)
        {
            var category = CatalogArtifactAiFunctionCallPathBuilder.GetArtifactCategory(catalogInfo.ArtifactFileType);
            var artifactDisplayName = GetDisplayNameForArtifact(catalogInfo, artifactPath);

            // The function name derives from the artifact path, and the category is "Catalog"
            // followed by the category of the file type.
            return new FunctionDefinition
            {
                Name = CatalogArtifactAiFunctionCallPathBuilder.BuildFunctionName(artifactPath),
                DisplayName = artifactDisplayName,
                Description = BuildFullDescription(catalogInfo, document),
                Parameters = [.. BuildParameters(document), FunctionParameter.GetReasonParameter()],
                ReturnType = "string",
                Category = $"Catalog{category}"
            };
        }

        /// <summary>
        /// Falls back in order: DisplayName, then Name, then the path's file name without
        /// extension, then the raw path. Example: both names blank with artifact path "a/b.c" gives
        /// "b".
        /// </summary>
        protected virtual string GetDisplayNameForArtifact(CatalogDocument catalogInfo, string artifactPath)
        {
            return !string.IsNullOrWhiteSpace(catalogInfo.DisplayName)
                   ? catalogInfo.DisplayName
                   : !string.IsNullOrWhiteSpace(catalogInfo.Name)
                   ? catalogInfo.Name
                   : Path.GetFileNameWithoutExtension(artifactPath) ?? artifactPath;
        }

        protected virtual string BuildFullDescription(CatalogDocument catalogInfo, ObservedDocument document)
        {
            // The document's own description wins; a null document or null description falls back
            // to the catalog description.
            var longDescription = (document as IProvidesDocumentDescription)?.GetDescription();
            return longDescription ?? catalogInfo.Description;
        }

        /// <summary>
        /// The base version adds no parameters, so the signature carries only the reason parameter.
        /// </summary>
        protected virtual List<FunctionParameter> BuildParameters(ObservedDocument document)
        {
            return new List<FunctionParameter>();
        }

        /// <summary>
        /// Severity defaults to Verbose; each entry is tagged with the session id and this server's
        /// name and port.
        /// </summary>
        protected void WriteJobTrace(string message, long sessionId, TraceSeverity severity = TraceSeverity.Verbose)
        {
            var trace = new TraceItem(message, severity)
            {
                TraceSessionId = sessionId,
                ServerName = ServerNameResolver.MachineNameWithPort
            };
            Host.JobTraceWriter.Write(trace);
        }
    }
}
