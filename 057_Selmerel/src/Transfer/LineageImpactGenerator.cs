/*
 * Builds and maintains an in-memory lineage graph from flow, deployment, model and sync-setting
 * files, linking documents, actions, fields, data sources, shared resources, jobs and database
 * servers. A document enters through the AddDocument overloads. The file is loaded and named
 * "deployment::path", dataflows have their shared items resolved, and each action is then walked
 * to create action and element nodes and connect them along maps, expressions and pass-through
 * layouts. Every link is written in both directions, as dependent and as depends-on. After
 * documents are added, DedeupGraph can fold documents with equal content hashes into one node.
 * Progress and per-document errors are reported through ProgressEvent rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Oql;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class LineageImpactGenerator
    {
        public static bool LineageRunning = false;
        /// <summary>
        /// Groups lineage documents by content hash as they are added, so DedeupGraph can later
        /// find documents whose loaded content is identical.
        /// </summary>
        private readonly LineageDocumentHash _DocumentHash = new LineageDocumentHash();
        /// <summary>
        /// Target of every mutation in this class; public so callers can read or persist the
        /// finished graph.
        /// </summary>
        public LineageGraph Graph = new LineageGraph();

        /// <summary>
        /// Readonly and true, so every "_ResolveSubflows &amp;&amp; x.IsSubflow" test reduces to
        /// x.IsSubflow and subflow actions are always followed into their own documents.
        /// </summary>
        private readonly bool _ResolveSubflows = true;
        /// <summary>
        /// Separates a deployment name from a document path in qualified names, e.g.
        /// "Prod::C:\flows\a.df".
        /// </summary>
        private readonly string _Delimiter = "::";

        public LineageImpactGenerator(IArchive archive)
        {
            Archive = archive;
        }

        #region Public Properties

        /// <summary>
        /// Prefers the archive's own path and otherwise falls back to the project open in
        /// JaldaLinContext.DataViewer; null when neither is available, which makes Directory null
        /// too.
        /// </summary>
        private string ArchivePath
        {
            get
            {
                if (Archive != null && !string.IsNullOrWhiteSpace(Archive.Path))
                {
                    return Archive.Path;
                }

                if (JaldaLinContext.DataViewer != null &&
                    JaldaLinContext.DataViewer.CurrentlyOpenProject != null)
                {
                    return JaldaLinContext.DataViewer.CurrentlyOpenProject;
                }
                return null;
            }
        }

        /// <summary>
        /// The archive's directory with a trailing backslash, used as the base for relative
        /// shared-item paths and for GetQualifiedPath.
        /// </summary>
        public string Directory
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(ArchivePath))
                {
                    return FilePath.GetDirectoryName(ArchivePath, true) + "\\";
                }
                return null;
            }
        }

        public IArchive Archive { get; set; }
        #endregion

        #region Events

        /// <summary>
        /// Raised for each added or replaced document and for each document that failed to load,
        /// with Message filled only in the failure case.
        /// </summary>
        public event EventHandler<LineageImpactGeneratorEventArgs> ProgressEvent;

        public event EventHandler<EventArgs> Completed;

        /// <summary>
        /// The null-conditional invoke lets the generator run with no subscribers attached.
        /// </summary>
        private void RaiseProgressEvent(string documentPath, DocumentAction action)
        {
            ProgressEvent?.Invoke(this, new LineageImpactGeneratorEventArgs
            {
                DocumentPath = documentPath,
                Action = action
            });
        }

        private void RaiseProgressEvent(LineageImpactGeneratorEventArgs args)
        {
            ProgressEvent?.Invoke(this, args);
        }
        #endregion

        /// <summary>
        /// Turns "deployment::absolutePath" into "deployment::relativePath", or a bare path into a
        /// relative one. For example "Prod::C:\arch\a.df" with Directory "C:\arch\" splits into two
        /// parts and yields "Prod::" plus the path relative to that directory.
        /// </summary>
        public string GetQualifiedPath(string documentName)
        {
            // RemoveEmptyEntries makes a name with an empty deployment, such as "::C:\a.df"
            // produced by GetDeploymentQualifiedName with a null deployment, split into one part,
            // so it is handled like a bare path. The name must contain something besides
            // delimiters, or indexing the first part fails.
            var docNameParts = documentName.Split(new[] { _Delimiter }, StringSplitOptions.RemoveEmptyEntries);
            string deploymentName = null;
            string docName = null;

            // Only the first two parts are used; anything after a second "::" is dropped.
            if (docNameParts.Length > 1)
            {
                deploymentName = docNameParts[0];
                docName = docNameParts[1];
            }
            else
            {
                docName = docNameParts[0];
            }

            // Made relative to Directory in both branches, so the deployment prefix is kept only
            // when one was present.
            var relativePath = GetPathRelativeToDirectory(docName);

            if (docNameParts.Length > 1)
            {
                return string.Join(_Delimiter, deploymentName, relativePath);
            }
            else
            {
                return relativePath;
            }
        }

        /// <summary>
        /// Walks every hash group holding more than one document and folds each group into its
        /// first member.
        /// </summary>
        internal void DedeupGraph()
        {
            var duplicateDocLists = _DocumentHash.GetListsContainingDuplicates();
            foreach (var docList in duplicateDocLists)
            {
                DedupList(docList);
            }
        }

        /// <summary>
        /// The first document of the list survives. Each later one hands over its job and
        /// deployment references, is removed from the graph, and then has its dependents reattached
        /// to the survivor. With three equal-hash documents A, B and C, A ends up with the jobs,
        /// deployments and dependents of all three.
        /// </summary>
        private void DedupList(List<LineageDocument> docList)
        {
            if (docList.Count <= 1) return;

            var parent = docList.First();

            for (var i = 1; i < docList.Count; i++)
            {
                var removedDocument = docList[i];
                // AddRange keeps duplicates, so a job referenced by both documents appears twice
                // in the survivor's list.
                parent.DependsOnJobs.AddRange(removedDocument.DependsOnJobs);
                parent.DependsOnDeployments.AddRange(removedDocument.DependsOnDeployments);

                var doc = new LineageDocumentAction
                {
                    FilePath = removedDocument.Name,
                    Action = DocumentAction.Remove
                };

                // Goes through the same dispatch as external callers, so removal here behaves
                // exactly like a Remove request for that document name.
                GenerateLineageImpact(doc);

                // The dependents are copied to a list first, so the loop reads a snapshot that is
                // unaffected by the removal just performed.
                foreach (var dependent in Enumerable.ToList(removedDocument.Dependents))
                {
                    parent.Dependents.Add(dependent);
                }
            }
        }

        /// <summary>
        /// Dispatches a queued change. Only Add carries the deployment name; any other action value
        /// falls through and does nothing.
        /// </summary>
        public void GenerateLineageImpact(LineageDocumentAction action)
        {
            switch (action.Action)
            {
                case DocumentAction.Add:
                    AddDocument(action.FilePath, action.Deployment);
                    break;
                case DocumentAction.Remove:
                    RemoveDocument(action.FilePath);
                    break;
                case DocumentAction.Replace:
                    ReplaceDocument(action.FilePath);
                    break;
            }
        }

        /// <summary>
        /// Delegates entirely to the graph; the raiseProgress argument has no effect on what
        /// happens here.
        /// </summary>
        public void RemoveDocument(string documentPath, bool raiseProgress = true)
        {
            Graph.RemoveDocument(documentPath);
        }

        /// <summary>
        /// The check uses the string extension IsFlowDocument, not the private method of the same
        /// name in this class.
        /// </summary>
        public void ReplaceDocument(string documentPath)
        {
            if (!documentPath.IsFlowDocument())
                return;

            // Removal comes first so that the re-add builds fresh nodes instead of merging into
            // the old ones. The reload passes no deployment, so the document is renamed "::path".
            RemoveDocument(documentPath, false);

            AddDocument(documentPath);
        }

        /// <summary>
        /// Used when the caller already holds a loaded document. No hash is passed, so the
        /// document's stored hash becomes null and it joins the null-hash group.
        /// </summary>
        public void ReplacementDocument(FlowDocument document)
        {
            RemoveDocument(document.Name);

            AddDocument(document);

            RaiseProgressEvent(document.Name, DocumentAction.Replace);
        }

        public void AddDocuments(IEnumerable<string> documents)
        {
            foreach (var document in documents)
            {
                AddDocument(document);
            }
        }

        /// <summary>
        /// Accepts the six design, deployment and model file types. A blank path is rejected before
        /// the extension lookup.
        /// </summary>
        private bool IsFlowDocument(string pathOrExtension)
        {
            if (string.IsNullOrWhiteSpace(pathOrExtension)) return false;

            var fileType = pathOrExtension.GetFileType();
            return
                fileType == FileType.ServerDataFlowDesign ||
                fileType == FileType.DataFlowDesign ||
                fileType == FileType.WorkFlowDesign ||
                fileType == FileType.Deployment ||
                fileType == FileType.Model ||
                fileType == FileType.ReferenceModel;
        }


        /// <summary>
        /// Only flow documents and data-model sync settings are added; other types return before
        /// any event is raised. Any exception from loading or graph building is caught and reported
        /// as a progress event, so one bad file does not stop a batch in AddDocuments.
        /// </summary>
        public void AddDocument(string documentPath, string deploymentName = null)
        {
            try
            {
                if (IsFlowDocument(documentPath))
                {
                    AddFlowDocument(documentPath, deploymentName);
                }
                else if (documentPath.GetFileType() == FileType.DataModelSyncSetting)
                {
                    AddDlsDocument(documentPath);
                }
                else
                {
                    // Returns before RaiseDocumentAddedEvent, so unsupported files produce no
                    // progress event at all.
                    return; // Not a supported file type
                }

                // Emit event
                RaiseDocumentAddedEvent(documentPath);
            }
            catch (Exception ex)
            {
                // Reported with Action Add even when the call came from a replace.
                RaiseErrorEvent(documentPath, ex);
            }
        }

        /// <summary>
        /// The hash is taken from the document as loaded, before shared-item resolution, so two
        /// files that differ only in their resolved shared content still hash alike.
        /// </summary>
        private void AddFlowDocument(string documentPath, string deploymentName)
        {
            var document = LoadFlowDocument(documentPath, deploymentName);
            string documentHash = document.ComputeMD5();

            // The resolved copy replaces the local document, so the document passed on to
            // AddDocument below is the resolved one.
            ResolveFlowDocumentIfDataflow(ref document);

            // Passes the deployment again so AddDocument(FlowDocument) can register it in
            // Graph.Deployments.
            AddDocument(document, deploymentName, documentHash);
        }

        /// <summary>
        /// Records the sync setting as a dependent of its source and destination database files,
        /// which become document nodes keyed by those file paths.
        /// </summary>
        private void AddDlsDocument(string documentPath)
        {
            var setting = new LoadSettingsDocumentPersister().LoadXmlFromFile(documentPath);

            // The null-conditional chain means a missing model or database section simply adds no
            // dependency for that side.
            AddDependenciesToGraph(setting?.SourceDataModel?.DbInfo?.FilePath, documentPath);
            AddDependenciesToGraph(setting?.DestinationDataModel?.DbInfo?.FilePath, documentPath);
        }

        private void AddDependenciesToGraph(string filePath, string documentPath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            var doc = Graph.Documents.Get(filePath);
            doc.AddDependent(documentPath);
        }

        /// <summary>
        /// Renames the loaded document so graph keys carry the deployment prefix; a null deployment
        /// gives "::path".
        /// </summary>
        private FlowDocument LoadFlowDocument(string documentPath, string deploymentName)
        {
            var document = FlowDocument.Load(documentPath, Archive);
            document.Name = GetDeploymentQualifiedName(deploymentName, documentPath);
            return document;
        }

        /// <summary>
        /// Only dataflows are resolved. The resolved copy takes over the archive path and qualified
        /// name, because graph keys depend on the name.
        /// </summary>
        private void ResolveFlowDocumentIfDataflow(ref FlowDocument document)
        {
            if (document is DataflowDocument dataflowDocument)
            {
                var resolvedDocument = ResolveSharedDataflowItems(dataflowDocument);
                resolvedDocument.ArchivePath = document.ArchivePath;
                resolvedDocument.Name = document.Name;
                document = resolvedDocument;
            }
        }

        /// <summary>
        /// ProcessingLineage is set and preview is off for this resolution.
        /// </summary>
        private FlowDocument ResolveSharedDataflowItems(DataflowDocument dataflowDocument)
        {
            var paramenters = new DocumentResolutionParameters { isPreview = false, ProcessingLineage = true };
            return FlowDocument.ResolveSharedItems(dataflowDocument, paramenters);
        }

        /// <summary>
        /// string.Join treats a null deployment as empty, giving "::C:\a.df" rather than a bare
        /// path.
        /// </summary>
        private string GetDeploymentQualifiedName(string deploymentName, string documentPath)
        {
            return string.Join(_Delimiter, deploymentName, documentPath);
        }

        /// <summary>
        /// The message is the localized "Document" text followed directly by the path.
        /// </summary>
        private void RaiseDocumentAddedEvent(string documentPath)
        {
            RaiseProgressEvent(Localization.Localizable.Strings.Document + documentPath, DocumentAction.Add);
        }

        /// <summary>
        /// Formats the localized error with the path and the exception message only; the stack
        /// trace is not passed on.
        /// </summary>
        private void RaiseErrorEvent(string documentPath, Exception ex)
        {
            var args = new LineageImpactGeneratorEventArgs
            {
                Action = DocumentAction.Add,
                DocumentPath = documentPath,
                Message = string.Format(Localization.Localizable.Messages.ErrorAddingP0_P1.Text, documentPath, ex.Message)
            };

            RaiseProgressEvent(args);
        }

        /// <summary>
        /// Entry point for an already loaded document. It registers the deployment and the document
        /// node and its hash, then rewrites alternate field names to database column names before
        /// AddAction creates action, field and map nodes.
        /// </summary>
        public void AddDocument(FlowDocument document, string deploymentName = null, string hash = null)
        {
            // Stamped before the empty-name check, so even a rejected document updates the graph's
            // timestamp.
            Graph.UpdateDtTm = DateTime.Now;


            var documentQualifiedPath = document.Name;

            // A document without a name has no key to hang nodes on and is skipped.
            if (string.IsNullOrWhiteSpace(documentQualifiedPath)) return;

            AddDeployment(deploymentName);

            // The node is looked up by the deployment-qualified name, so the same file under two
            // deployments gives two nodes.
            LineageDocument lineageDocument = Graph.Documents.Get(documentQualifiedPath);

            lineageDocument.DocumentHash = hash;

            // The hash is registered here for DedeupGraph, including a null hash from
            // ReplacementDocument.
            _DocumentHash.Add(hash, lineageDocument);

            // Only this archive type adds its own name to the document's deployment list.
            if (Archive is LorlaviaArchiveSqlite)
            {
                lineageDocument.DependsOnDeployments.Add((Archive as LorlaviaArchiveSqlite).Name);
            }

            // Runs before the action loop, so every element created below is named after the
            // database column rather than the alternate field name.
            ReplaceAlternateColumnNamesWithTheDbColumns(document, document.Actions.ToList());

            // Each action is processed in document order, and maps are followed from the action
            // that starts them.
            foreach (FlowDocumentItemAction action in document.Actions)
            {
                AddAction(document, action, lineageDocument, deploymentName);
            }
        }

        /// <summary>
        /// For each database layout field whose column name differs from its field name, ignoring
        /// case, the field name is replaced in matching maps and layouts. For example, field
        /// "CustId" with column "customer_id" turns a map start "Src.CustId" into
        /// "Src.customer_id".
        /// </summary>
        private void ReplaceAlternateColumnNamesWithTheDbColumns(FlowDocument document, List<FlowDocumentItemAction> actions)
        {
            string fieldName = "";
            foreach (var action in actions)
            {
                if (action.ItemData is IHasLayout hasLayout)
                {
                    LayoutFieldList fieldList = hasLayout.Layout.Fields;

                    foreach (var field in fieldList.OfType<DbLayoutField>())
                    {
                        if (!string.IsNullOrEmpty(field?.ColumnName))
                        {
                            // Fields whose name equals the column name, ignoring case, need no
                            // rewrite and are skipped.
                            if (field?.Name != null && !string.Equals(field.ColumnName, field.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                fieldName = field.Name;
                                // The layout field is renamed only inside a matching map branch,
                                // so a field no map refers to keeps its alternate name in the
                                // layout.
                                ReplaceFieldNameInMapsAndLayouts(document, action, fieldName, field.ColumnName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A map matches when its top node is this action and its last dotted node is the old name,
        /// both compared ignoring case. Start and end are checked separately, so one map can be
        /// rewritten at both ends.
        /// </summary>
        private void ReplaceFieldNameInMapsAndLayouts(FlowDocument document, FlowDocumentItemAction action, string oldName, string newName)
        {
            foreach (var map in document.Maps)
            {
                var mapStart = map.TopStartNode;
                var mapEnd = map.TopEndNode;

                var startMapActionFieldName = map.Start.GetLastNode('.');
                var endMapActionFieldName = map.End.GetLastNode('.');

                // Outgoing side: the action is where the map begins.
                if (string.Equals(mapStart, action.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(startMapActionFieldName, oldName, StringComparison.OrdinalIgnoreCase))
                {
                    ReplaceFieldNameInMapStart(action, map, oldName, newName);
                }
                // Incoming side: the action is where the map ends.
                if (string.Equals(mapEnd, action.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(endMapActionFieldName, oldName, StringComparison.OrdinalIgnoreCase))
                {
                    ReplaceFieldNameInMapEnd(action, map, oldName, newName);
                }
            }
        }
        
        private void ReplaceFieldNameInMapStart(FlowDocumentItemAction action, FlowDocumentItemMap map, string oldName, string newName)
        {
            ReplaceFieldNameInActionLayout(action, oldName, newName);
            // Index -1 replaces the last dotted node, e.g. "Src.In.CustId" becomes
            // "Src.In.customer_id".
            map.Start = map.Start.ReplaceNode(-1, newName, '.');
        }

        private void ReplaceFieldNameInMapEnd(FlowDocumentItemAction action, FlowDocumentItemMap map, string oldName, string newName)
        {
            ReplaceFieldNameInActionLayout(action, oldName, newName);
            map.End = map.End.ReplaceNode(-1, newName, '.');
        }

        /// <summary>
        /// Renames every layout field whose name matches exactly. The comparison here is
        /// case-sensitive, unlike the case-insensitive map matching that triggers it.
        /// </summary>
        private void ReplaceFieldNameInActionLayout(FlowDocumentItemAction action, string oldName, string newName)
        {
            if(action.ItemData != null)
            {
                if (action?.ItemData is IHasLayout hasLayout)
                {
                    var actionFields = hasLayout.Layout.Fields.OfType<BaseField>().Where(innerfield => innerfield.Name == oldName);
                    foreach (BaseField field in actionFields)
                    {
                        field.Name = newName;
                    }
                }
            }
        }

        /// <summary>
        /// A null deployment is skipped, so documents loaded without one add nothing to
        /// Graph.Deployments.
        /// </summary>
        private void AddDeployment(string deploymentName)
        {
            if (deploymentName == null)
            {
                return;
            }

            Graph.Deployments.Add(deploymentName);
        }

        /// <summary>
        /// Attaches the job's name to the document node the job starts, so impact analysis can
        /// report jobs affected by a document.
        /// </summary>
        public void AddJob(ScheduledJob job, Deployment dep)
        {
            var path = GetDocumentPath(job, dep);

            LineageDocument lineageDocument = Graph.Documents.Get(path);

            lineageDocument.DependsOnJobs.Add(job.Name);
        }

        private string GetDocumentPath(ScheduledJob job, Deployment dep)
        {
            // With a named deployment the key is "deployment::ArchiveStartItem", matching how
            // deployed documents are named. Otherwise the job's own file path is used as is.
            if (dep != null && dep.Name != null)
            {
                return string.Join(_Delimiter, dep?.Name, job.ArchiveStartItem);
            }
            else
            {
                return job.FilePath;
            }
        }
        /// <summary>
        /// Records the database, schema, table and columns touched by source and destination
        /// actions under a server entry. An existing server is reused when its identity matches;
        /// otherwise a new one is created.
        /// </summary>
        private void AddServerInfo(FlowDocumentItemAction action)
        {
            var dbInfo = action.ItemData.GetDatabaseInfo();
            // Actions with no database info, or of any template type other than Source or
            // Destination, contribute nothing.
            if (dbInfo == null || (action.TemplateType != FlowActionTemplateType.Source && action.TemplateType != FlowActionTemplateType.Destination))
            {
                return;
            }

            // Looked up before columns are gathered so the same column list feeds either branch.
            var serverInfo = FindServerInfo(dbInfo);
            var columns = GetDatabaseColumns(action);

            if (serverInfo != null)
            {
                AddOrUpdateDatabaseInfo(serverInfo, dbInfo, columns);
            }
            else
            {
                AddNewServerInfo(dbInfo, columns);
            }
        }

        private List<string> GetDatabaseColumns(FlowDocumentItemAction action)
        {
            var columns = new List<string>();
            if (action.ItemData is IHasLayout hasLayout)
            {
                LayoutFieldList fieldList = hasLayout.Layout.Fields;

                foreach (var field in fieldList.OfType<DbLayoutField>())
                {
                    if (!string.IsNullOrEmpty(field?.ColumnName))
                    {
                        columns.Add(field.ColumnName);
                    }
                }
            }
            return columns;
        }

        /// <summary>
        /// Server identity is name, provider and user, compared ignoring case, plus an exact match
        /// on the encrypted password. Two connections to one server with different users therefore
        /// become separate entries.
        /// </summary>
        private LineageServerInfo FindServerInfo(DatabaseInfo dbInfo)
        {
            return Graph.ServerInfos.FirstOrDefault(info =>
                    string.Equals(info.ServerName, dbInfo.Server, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(info.DatabaseProvider, dbInfo.DataProvider.ToString(), StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(info.UserName, dbInfo.User, StringComparison.OrdinalIgnoreCase) &&
                    info.Password == dbInfo.EncryptedPassword);
        }

        /// <summary>
        /// Database names are matched exactly, so "Sales" and "sales" become separate databases
        /// under one server.
        /// </summary>
        private void AddOrUpdateDatabaseInfo(LineageServerInfo serverInfo, DatabaseInfo dbInfo, List<string> columns)
        {
            // FirstOrDefault takes the first match, so an earlier duplicate would shadow later
            // ones.
            var dbItem = serverInfo.Databases.FirstOrDefault(db => db.Database == dbInfo.Database);
            if (dbItem != null)
            {
                AddOrUpdateSchemaInfo(dbItem, dbInfo, columns);
            }
            else
            {
                AddNewDatabaseInfo(serverInfo, dbInfo, columns);
            }
        }

        /// <summary>
        /// A missing table info or blank schema records nothing. A known table is left as is, so
        /// columns are captured only the first time that table is seen.
        /// </summary>
        private void AddOrUpdateSchemaInfo(LineageDatabaseInfo dbItem, DatabaseInfo dbInfo, List<string> columns)
        {
            // Without a schema there is no level to place the table under.
            if (dbInfo.TableInfo == null || string.IsNullOrWhiteSpace(dbInfo.TableInfo.Schema))
            {
                return;
            }

            var schemaItem = dbItem.Schema.FirstOrDefault(s => s.Schema == dbInfo.TableInfo.Schema);
            if (schemaItem != null)
            {
                // Tables are compared ignoring case, while the schema lookup above is exact.
                if (!schemaItem.Tables.Any(table => string.Equals(table.Table, dbInfo.TableName, StringComparison.OrdinalIgnoreCase)))
                {
                    schemaItem.Tables.Add(new TableInfoLineage
                    {
                        Table = dbInfo.TableName,
                        Columns = columns
                    });
                }
            }
            else
            {
                // New schema created together with its first table.
                dbItem.Schema.Add(new SchemaInfo
                {
                    Schema = dbInfo.TableInfo.Schema,
                    Tables = new List<TableInfoLineage>
            {
                new TableInfoLineage
                {
                    Table = dbInfo.TableName,
                    Columns = columns
                }
            }
                });
            }
        }

        /// <summary>
        /// Same schema requirement as AddOrUpdateSchemaInfo; the new database starts with one
        /// schema holding one table.
        /// </summary>
        private void AddNewDatabaseInfo(LineageServerInfo serverInfo, DatabaseInfo dbInfo, List<string> columns)
        {
            if (dbInfo.TableInfo == null || string.IsNullOrWhiteSpace(dbInfo.TableInfo.Schema))
            {
                return;
            }

            serverInfo.Databases.Add(new LineageDatabaseInfo
            {
                Database = dbInfo.Database,
                Schema = new List<SchemaInfo>
                {
                    new SchemaInfo
                    {
                        Schema = dbInfo.TableInfo.Schema,
                        Tables = new List<TableInfoLineage>
                    {
                        new TableInfoLineage
                        {
                            Table = dbInfo.TableName,
                            Columns = columns
                        }
                    }
                    }
                }
            });
        }

        /// <summary>
        /// Unlike the update paths, this one also requires a table name. The new server entry is
        /// built with one database, one schema and one table, and is added only if
        /// IsValidServerInfo accepts it.
        /// </summary>
        private void AddNewServerInfo(DatabaseInfo dbInfo, List<string> columns)
        {
            // A blank table name or schema leaves the server unrecorded.
            if (dbInfo.TableInfo == null ||
                string.IsNullOrWhiteSpace(dbInfo.TableName) ||
                string.IsNullOrWhiteSpace(dbInfo.TableInfo.Schema))
            {
                return;
            }

            var newServerInfo = new LineageServerInfo
            {
                DatabaseProvider = dbInfo.DataProvider.ToString(),
                UserName = dbInfo.User,
                Password = dbInfo.EncryptedPassword,
                ServerName = dbInfo.Server,
                Port = dbInfo.Port,
                Databases = new List<LineageDatabaseInfo>
            {
                new LineageDatabaseInfo
                {
                    Database = dbInfo.Database,
                    Schema = new List<SchemaInfo>
                    {
                        new SchemaInfo
                        {
                            Schema = dbInfo.TableInfo.Schema,
                            Tables = new List<TableInfoLineage>
                            {
                                new TableInfoLineage
                                {
                                    Table = dbInfo.TableName,
                                    Columns = columns
                                }
                            }
                        }
                    }
                }
            }
            };

            // A connection with a blank server, user, password or provider is built but never
            // added to the graph.
            if (IsValidServerInfo(newServerInfo))
            {
                Graph.ServerInfos.Add(newServerInfo);
            }
        }

        /// <summary>
        /// All four identity strings used by FindServerInfo, except the port, must be non-blank.
        /// </summary>
        private bool IsValidServerInfo(LineageServerInfo serverInfo)
        {
            return serverInfo != null &&
                   !string.IsNullOrWhiteSpace(serverInfo.ServerName) &&
                   !string.IsNullOrWhiteSpace(serverInfo.UserName) &&
                   !string.IsNullOrWhiteSpace(serverInfo.Password) &&
                   !string.IsNullOrWhiteSpace(serverInfo.DatabaseProvider);
        }

        /// <summary>
        /// Creates or fetches an element for each layout field, so fields appear in the graph even
        /// when no map touches them.
        /// </summary>
        private void AddFields(FlowDocumentItemAction action, string documentQualifiedPath, LayoutFieldList fields)
        {
            if (fields == null)
                return;

            foreach (var field in fields.OfType<BaseField>())
            {
                Graph.GetElement(documentQualifiedPath, action, field.Name);
            }
        }

        /// <summary>
        /// Returns the document, action and lineage action that outgoing maps should start from.
        /// For a subflow these are the subflow's output action in the subflow document; otherwise
        /// they are the action itself. Null means there is nothing to map from.
        /// </summary>
        private (FlowDocument document, FlowDocumentItemAction action, LineageAction lineageAction)? InitializeLineageActions(FlowDocument document, FlowDocumentItemAction action, string deploymentName, LayoutFieldList fieldList)
        {
            string containerDocumentPath = document.Name;

            // Subflow branch: the container action is replaced by the subflow's output action.
            if (_ResolveSubflows && action.IsSubflow)
            {
                var subflowDocument = (SubDataflowDocument)GetSubflow(document, action, deploymentName);

                // A subflow with no output action returns null, and AddAction then stops for this
                // action.
                var subflowAction = subflowDocument.GetSubflowOutput();
                if (subflowAction == null)
                    return null;

                var subflowLineageAction = Graph.DocumentActions.Get(subflowDocument.Name, subflowAction);
                // Keys the container's "document||action" to the subflow's node, so lookups by the
                // container action land on the subflow output instead of a separate node.
                Graph.DocumentActions[containerDocumentPath + "||" + action.Name] = subflowLineageAction;

                return (subflowDocument, subflowAction, subflowLineageAction);
            }
            else
            {
                // Field elements are registered only in the non-subflow branch; subflow fields
                // come from the subflow document.
                LineageAction lineageAction = Graph.DocumentActions.Get(containerDocumentPath, action);
                AddFields(action, containerDocumentPath, fieldList);


                return (document, action, lineageAction);
            }
        }

        /// <summary>
        /// Runs for every action before any early return in AddAction, so shared resources, data
        /// sources and server info are recorded even for actions that produce no field links.
        /// </summary>
        private void AddCommonAssets(FlowDocument document, FlowDocumentItemAction action, LineageDocument lineageDocument, string deploymentName)
        {
            AddSharedResource(document, action, deploymentName);
            AddDataSource(document, action, lineageDocument);
            AddServerInfo(action);
        }

        /// <summary>
        /// Collects the expressions relevant to one field: filter expressions whose text contains
        /// the field name, plus the field's own expression. Containment is a substring test, so
        /// field "Id" also picks up an expression mentioning "CustId". Duplicates are removed at
        /// the end.
        /// </summary>
        private List<string> GetRelatedExpressions(IHasExpression expression, BaseField recField)
        {
            var relatedExpressions = new List<string>();

            if (expression is DataflowItemDataFilter dataflowItemDataFilter)
            {
                // Null filter expressions count as not matching.
                relatedExpressions.AddRange(dataflowItemDataFilter.Expressions.Where(x => x.Expression?.Contains(recField.Name) ?? false)
                                                                               .Select(x => x.Expression));
            }

            if (!string.IsNullOrWhiteSpace(recField.Expression))
            {
                relatedExpressions.Add(recField.Expression);
            }

            return relatedExpressions.Distinct().ToList();
        }

        /// <summary>
        /// Merges without repeating entries. The first list stored for a name becomes the
        /// dictionary's list, and later merges append to it.
        /// </summary>
        private void UpdateExpressionDictionary(IDictionary<string, List<string>> expressionsForFields, string fieldName, List<string> relatedExpressions)
        {
            if (!expressionsForFields.ContainsKey(fieldName))
            {
                expressionsForFields[fieldName] = relatedExpressions;
            }
            else
            {
                // Only expressions not already present are appended, keeping first-seen order.
                expressionsForFields[fieldName].AddRange(relatedExpressions.Where(exp => !expressionsForFields[fieldName].Contains(exp)));
            }
        }

        /// <summary>
        /// Links each name the field's expression refers to, as an element of the same action, into
        /// the field's element. If the expression yields dependencies ending in Price and Qty, both
        /// elements become upstream of the field.
        /// </summary>
        private void ProcessFieldDependencies(NetInterpreter interpreter, string docPath, FlowDocumentItemAction action, BaseField recField, LineageElement endLineageElement)
        {
            if (string.IsNullOrWhiteSpace(recField.Expression))
                return;

            // The interpreter is built from the action's designer context, so names resolve as
            // they would in that action.
            var dependencies = DependencyGenerator.GetDependencies(recField.Expression, interpreter);

            foreach (var dependency in dependencies)
            {
                // Only the last node of each dependency is used, so "In.Price" and "Price" map to
                // the same element.
                var startLineageElement = Graph.GetElement(docPath, action, dependency.LastNode.Name);
                LinkElements(startLineageElement, endLineageElement);
            }
        }

        /// <summary>
        /// Runs only for actions that have both a layout and expressions. Each field with related
        /// expressions gets an element carrying them, and then its expression dependencies are
        /// linked into it.
        /// </summary>
        private void ProcessExpression(FlowDocument document, FlowDocumentItemAction action, LayoutFieldList fields)
        {
            if (fields == null || action.ItemData is not IHasExpression expression)
                return;

            var expressionsForFields = new Dictionary<string, List<string>>();

            // Context and interpreter are created once per action and reused for every field.
            var designerContext = document.GetDesignerContext(action.Name);
            var interpreter = expression.CreateInterpreter(designerContext);
            string docPath = document.Name;

            foreach (var recField in fields.OfType<BaseField>())
            {
                // The dictionary key is "action.field", the same form a map start has.
                var fieldName = action.Name + "." + recField.Name;
                var relatedExpressions = GetRelatedExpressions(expression, recField);
                UpdateExpressionDictionary(expressionsForFields, fieldName, relatedExpressions);

                // A field with no related expressions gets no expression element and no dependency
                // links.
                if (relatedExpressions.Any())
                {
                    var lineageElement = Graph.GetElement(docPath, action, recField.Name, relatedExpressions);
                    ProcessFieldDependencies(interpreter, docPath, action, recField, lineageElement);
                }
            }
        }

        /// <summary>
        /// Adds links inside an action from its inputs to its outputs. A single-record processor
        /// links every input to every output, while a mirror-layout set transformation links only
        /// same-named fields. Subflows and pass-through items take neither route.
        /// </summary>
        private void AddInputsToOutputs(FlowDocument document, FlowDocumentItemAction action, LineageAction lineageAction)
        {
            // The subflow exclusion leaves subflow links to the mapping logic, which follows them
            // into the subflow document.
            if (action.IsSingleProcessor && !action.IsSubflow && IsNotDataPassThrough(action))
            {
                AddSingleActionInputToOutput(document, action);

            }
            else if (UsesMirrorLayouts(action))
            {
                // Only reached when the action is not handled by the single-processor branch.
                AddMirrorInputsToOutputs(document, action);
            }
        }

        /// <summary>
        /// True only for the two start-job workflow item types, whose inputs are wired into the
        /// started flow's variables.
        /// </summary>
        private bool SpecialActionCheck(FlowDocumentItemAction action)
        {
            return action.ItemData is WorkflowItemDataStartDataflowJob2 || action.ItemData is WorkflowItemDataStartWorkflowJob2;
        }

        /// <summary>
        /// Element-level pass-through single transformations and rules items are excluded from the
        /// all-to-all input-output linking.
        /// </summary>
        private bool IsNotDataPassThrough(FlowDocumentItemAction action)
        {
            return !(action.ItemData is IElementLevelPassthruSingleTransformation) && !(action.ItemData is DataflowItemDataRules);
        }

        /// <summary>
        /// Only set transformations that report mirror layouts qualify.
        /// </summary>
        private bool UsesMirrorLayouts(FlowDocumentItemAction action)
        {
            return (action.ItemData is IElementLevelPassthruSetTransformation setTransformation && setTransformation.IsUsingMirrorLayouts);
        }

        /// <summary>
        /// Follows every outgoing map of the action. startDocument and startAction may be the
        /// subflow's, as returned by InitializeLineageActions.
        /// </summary>
        private void ProcessMappings(FlowDocument document, FlowDocument startDocument, FlowDocumentItemAction startAction, FlowDocumentItemAction mainAction, LineageAction lineageAction, Dictionary<string, List<string>> expressionsForFields, string deploymentName)
        {
            foreach (var map in document.Maps.GetAllOutgoingForAction(mainAction.Name, true))
            {
                ProcessIndividualMapping(document, startDocument, startAction, mainAction, lineageAction, map, expressionsForFields, deploymentName);
            }
        }

        /// <summary>
        /// Creates one action-level link and one element-level link per map. An ending subflow is
        /// resolved to its input action inside the subflow document, and alias keys under the
        /// container document are stored for both subflow sides.
        /// </summary>
        private void ProcessIndividualMapping(FlowDocument document, FlowDocument startDocument, FlowDocumentItemAction startAction, FlowDocumentItemAction mainAction, LineageAction lineageAction, FlowDocumentItemMap map, Dictionary<string, List<string>> expressionsForFields, string deploymentName)
        {
            // The top end node is the name of the action the map leads to.
            var endingAction = document.Actions[map.TopEndNode];
            // When the target is a subflow, the ending document is the loaded subflow, named
            // "deployment::subflowPath".
            var endingDocument = _ResolveSubflows && endingAction.IsSubflow ? GetSubflow(document, endingAction, deploymentName) : document;
            var realEndingAction = _ResolveSubflows && endingAction.IsSubflow
                                     ? ((SubDataflowDocument)endingDocument).GetSubflowInput()
                                     : endingAction;

            // Looked up in the ending document, so for a subflow this is the subflow's input
            // action.
            LineageAction lineageAction2 = Graph.DocumentActions.Get(endingDocument.Name, realEndingAction);

            // Action-level link in both directions, from the starting action's node to the ending
            // one.
            lineageAction.AddDependent(lineageAction2.Name);
            lineageAction2.AddDependsOn(lineageAction.Name);

            // The full path addresses the element in the start document; the shortened path keeps
            // one more node and is used for the container-level alias.
            var (originatingElementPath, originatingElementPath2) = GetOriginatingElementPath(map, mainAction);

            var originatingLineageElement = GetOrCreateLineageElement(startDocument, startAction, map, originatingElementPath, expressionsForFields);

            // Aliases "document||subflowAction||path" to the element inside the subflow, so
            // lookups by the container action's element reach the subflow's element.
            if (_ResolveSubflows && mainAction.IsSubflow)
            {
                Graph.Elements[$"{document.Name}||{mainAction.Name}||{originatingElementPath2}"] = originatingLineageElement;
            }

            // The real ending action decides database stripping, and the container's ending action
            // decides subflow stripping.
            var (terminalElementPath, terminalElementPath2) = GetTerminalElementPath(map, realEndingAction, endingAction);

            var terminalLineageElement = Graph.GetElement(endingDocument.Name, realEndingAction, terminalElementPath);
            // Same aliasing as the originating side, for a map that ends at a subflow.
            if (_ResolveSubflows && endingAction.IsSubflow)
            {
                Graph.Elements[$"{document.Name}||{endingAction.Name}||{terminalElementPath2}"] = terminalLineageElement;
            }

            // Element-level link: the map's start field is upstream of its end field.
            originatingLineageElement.AddDependent(terminalLineageElement.Name);
            terminalLineageElement.AddDependsOn(originatingLineageElement.Name);
        }

        /// <summary>
        /// Derives an element path from the map start. The action name is always stripped;
        /// source-database set transformations and subflows strip one more node each. For a subflow
        /// start "Sub.Out.Name" the shortened path is "Out.Name" and the full path "Name".
        /// </summary>
        private (string fullPath, string shortenedPath) GetOriginatingElementPath(FlowDocumentItemMap map, FlowDocumentItemAction action)
        {
            string start = map.Start.StripFirstNode();
            var originatingElementPath2 = string.Empty;

            // Source-database set transformations have an extra leading node to remove.
            if (TemplateTypeShouldStrip(action))
            {
                start = start.StripFirstNode();
            }

            // Captured before the subflow strip, so the alias path keeps the node the subflow
            // strip removes.
            originatingElementPath2 = start;
            // The subflow strip affects only the full path.
            if (_ResolveSubflows && action.IsSubflow)
            {
                start = start.StripFirstNode();

            }
            return (start, originatingElementPath2);
        }

        /// <summary>
        /// Derives the element path from the map end. For a database destination that is not a
        /// subflow, "Dest.A.B.Col" becomes "A.B.Col", then "B.Col" as the shortened path, then
        /// "Col" as the full path. The database strip is applied both before and after the
        /// shortened path is captured.
        /// </summary>
        private (string fullPath, string shortenedPath) GetTerminalElementPath(FlowDocumentItemMap map, FlowDocumentItemAction endingAction, FlowDocumentItemAction orginatingAction)
        {
            string end = map.End.StripFirstNode();
            var terminalElementPath2 = string.Empty;

            // First database strip, applied before the shortened path is captured.
            if (DestinationTypeShouldStrip(endingAction))
            {
                end = end.StripFirstNode();
            }

            // The shortened path is used only for the container alias when the target is a
            // subflow.
            terminalElementPath2 = end;
            // orginatingAction is the container's ending action, so this tests whether the map
            // enters a subflow.
            if (_ResolveSubflows && orginatingAction.IsSubflow)
            {
                end = end.StripFirstNode();

            }

            // Second database strip, so a database destination loses two nodes from the full path
            // besides the action name.
            if (DestinationTypeShouldStrip(endingAction))
            {
                end = end.StripFirstNode();
            }

            return (end, terminalElementPath2);
        }

        /// <summary>
        /// Requires both a source-database item and the SetTransformation template.
        /// </summary>
        private bool TemplateTypeShouldStrip(FlowDocumentItemAction action)
        {
            return action.ItemData is DataflowItemDataSourceDatabase && action.TemplateType == FlowActionTemplateType.SetTransformation;
        }

        /// <summary>
        /// Any database destination item, whatever its template type.
        /// </summary>
        private bool DestinationTypeShouldStrip(FlowDocumentItemAction action)
        {
            return action.ItemData is DataflowItemDataDestinationDatabase;
        }

        /// <summary>
        /// When expressions were collected for the map's start path, the element is fetched with
        /// them attached; otherwise it is fetched plain.
        /// </summary>
        private LineageElement GetOrCreateLineageElement(FlowDocument startDocument, FlowDocumentItemAction startAction, FlowDocumentItemMap map, string originatingElementPath, Dictionary<string, List<string>> expressionsForFields)
        {
            string originalDocName = startDocument.Name;
            // Keyed by the full map start, "action.field", matching the keys built in
            // ProcessExpression.
            if (expressionsForFields.ContainsKey(map.Start))
            {
                return Graph.GetElement(originalDocName, startAction, originatingElementPath, expressionsForFields[map.Start]);
            }
            else
            {
                return Graph.GetElement(originalDocName, startAction, originatingElementPath);
            }
        }

        /// <summary>
        /// Processes one action of a document. Its assets are recorded, its lineage node and fields
        /// are set up, and its internal input-output links, expression links, start-job wiring and
        /// outgoing maps are added in that order.
        /// </summary>
        private void AddAction(FlowDocument document, FlowDocumentItemAction action, LineageDocument lineageDocument, string deploymentName)
        {
            // Runs before the field-list and outbound checks, so assets are recorded for every
            // action.
            AddCommonAssets(document, action, lineageDocument, deploymentName);

            var expressionsForFields = new Dictionary<string, List<string>>();

            // Null when the item has no layout, which later makes AddFields and ProcessExpression
            // do nothing.
            LayoutFieldList fieldList = (action.ItemData as IHasLayout)?.Layout.Fields;

            // True when outbound metadata refers to other lists or has children; a missing
            // OutboundMeta yields false.
            bool usingOutputAsInput = action?.OutboundMeta?.Referenced.Count > 0 || action?.OutboundMeta?.Children.Count > 0;

            // A set transformation with a layout that uses its output as input gets no field list,
            // so its fields are neither registered nor expression-processed.
            if (action?.ItemData is IHasLayout && action?.TemplateType == FlowActionTemplateType.SetTransformation && action?.TemplateType == FlowActionTemplateType.SetTransformation && usingOutputAsInput)
            {
                fieldList = null;
            }

            // For subflows this also loads the subflow document and aliases the container action
            // to its output.
            var lineageActions = InitializeLineageActions(document, action, deploymentName, fieldList);

            // Actions without outbound metadata stop here, after their node and fields were
            // registered, so they get no links.
            if (!lineageActions.HasValue || action.OutboundMeta == null)
                return;

            var (doc, containerAction, lineageAction) = lineageActions.Value;

            // Uses the container document and action, not the subflow ones returned above.
            AddInputsToOutputs(document, action, lineageAction);
            ProcessExpression(document, action, fieldList);

            // Only start-job workflow actions connect their inputs to the started flow's
            // variables.
            if (SpecialActionCheck(action))
            {
                ConnectInputsToVariables(document, action, deploymentName);
            }

            // Maps are read from the container document, but originating elements come from the
            // document and action resolved above.
            ProcessMappings(document, doc, containerAction, action, lineageAction, expressionsForFields, deploymentName);
        }


        /// <summary>
        /// Makes the workflow's start action upstream of the started flow's variables action.
        /// </summary>
        private void LinkStartAndEndActions(FlowDocument document, FlowDocumentItemAction startAction, string runDataFlowPath, FlowDocumentItemAction dataFlowVariable)
        {
            LineageAction startLineageAction = Graph.DocumentActions.Get(document.Name, startAction);
            LineageAction endLineageAction = Graph.DocumentActions.Get(runDataFlowPath, dataFlowVariable);

            LinkActions(startLineageAction, endLineageAction);
        }

        /// <summary>
        /// Links each inbound field of the start action to the same-named variable element in the
        /// started flow. The loop starts at index 1, so with three inbound fields only the second
        /// and third are linked.
        /// </summary>
        private void LinkInboundFields(FlowDocument document, FlowDocumentItemAction startAction, string runDataFlowPath, FlowDocumentItemAction dataFlowVariable, IMetaElementList inboundFields)
        {
            // Index 0 is skipped.
            for (var i = 1; i < inboundFields.Count; i++)
            {
                var name = inboundFields[i].Name;
                var startLineageElement = Graph.Elements.Get(runDataFlowPath, dataFlowVariable, name);
                var endLineageElement = Graph.Elements.Get(document.Name, startAction, Localization.Localizable.Strings.Input1 + name);

                // Arguments are swapped relative to the local names: the workflow element named
                // with the localized Input1 prefix becomes upstream, and the flow's variable
                // element depends on it.
                LinkElements(endLineageElement, startLineageElement);
            }
        }
        /// <summary>
        /// The started flow is loaded from the job's UNC path and named "deployment::path". Both
        /// the action link and the field links then go to its variables action.
        /// </summary>
        private void ConnectInputsToVariables(FlowDocument document, FlowDocumentItemAction startAction, string deploymentName = null)
        {
            if (startAction.ItemData is WorkflowItemDataStartFlowJobBase workflowItemData)
            {
                // Concatenation with a null deployment gives "::path", the same form
                // GetDeploymentQualifiedName produces.
                var runDataFlowPath = deploymentName + _Delimiter + workflowItemData.JobFilePath.UncPath;

                var runDataFlowDocument = LoadConnectedDataFlow(workflowItemData.JobFilePath.UncPath, runDataFlowPath);
                var dataFlowVariable = runDataFlowDocument.GetVariablesAction();

                LinkStartAndEndActions(document, startAction, runDataFlowPath, dataFlowVariable);
                // Reads the first referenced inbound list, so the start action must have at least
                // one.
                LinkInboundFields(document, startAction, runDataFlowPath, dataFlowVariable, workflowItemData.InboundMeta.Referenced[0].Elements);
            }
        }

        /// <summary>
        /// Renames the loaded flow so its node keys match documents added under the same
        /// deployment.
        /// </summary>
        private FlowDocument LoadConnectedDataFlow(string uncPath, string pathName)
        {
            FlowDocument connectedDataFlow = FlowDocument.Load(uncPath, Archive);

            connectedDataFlow.Name = pathName;
            return connectedDataFlow;
        }

        /// <summary>
        /// Adds the action's lineage source to the document's data source list. A non-blank source
        /// also becomes a graph data source with this action's node as a dependent.
        /// </summary>
        private void AddDataSource(FlowDocument container, FlowDocumentItemAction action, LineageDocument lineageDocument)
        {
            string path = action.ItemData.GetLineageSourceInfo();

            // The list check runs before the blank check, so a null or blank source is still
            // recorded once in the document's list.
            if (!lineageDocument.DataSources.Contains(path))
            {
                lineageDocument.DataSources.Add(path);
            }

            // Only non-blank sources get a graph node.
            if (!string.IsNullOrWhiteSpace(path))
            {
                LineageDataSource source = Graph.DataSources.Get(path);
                source.Dependents.Add(Graph.DocumentActions.Get(container.Name, action).Name);
            }
        }

        /// <summary>
        /// A shared item and a shared resource file are alternatives; an action is linked through
        /// one route or the other, never both.
        /// </summary>
        private void AddSharedResource(FlowDocument container, FlowDocumentItemAction action, string deploymentName)
        {
            if (action.IsSharedItem)
            {
                AddSharedItemDependency(container, action);
                return;
            }

            AddSharedFileDependency(container, action, deploymentName);
        }

        /// <summary>
        /// Links the action to the shared action node, and the containing document to the shared
        /// item's document node, in both directions.
        /// </summary>
        private void AddSharedItemDependency(FlowDocument container, FlowDocumentItemAction action)
        {
            // Runs before SharedItemPath is read, so the key used below is the path after this
            // call.
            action.SetRelativePaths(Directory);
            string sharedItemPath = action.SharedItemPath.Path;

            LineageSharedAction source = Graph.SharedActions.Get(sharedItemPath);
            string documentPath = container.Name;
            // The shared action lists the using action's node, so changes to the shared item reach
            // every action using it.
            source.AddDependent(Graph.DocumentActions.Get(documentPath, action).Name);

            var lineageDocument = Graph.Documents.Get(sharedItemPath);
            var containerDocument = Graph.Documents.Get(documentPath);

            // Document-level link in both directions between the container and the shared item.
            containerDocument.AddDependsOn(lineageDocument.Name);
            lineageDocument.AddDependent(containerDocument.Name);
        }

        /// <summary>
        /// Uses the first shared resource file path of the item. Items without one add no
        /// dependency.
        /// </summary>
        private void AddSharedFileDependency(FlowDocument container, FlowDocumentItemAction action, string deploymentName)
        {
            // Only the first SharedResourceFilePath counts; any others are ignored.
            string sharedItemPath = action.ItemData.FilePaths.OfType<SharedResourceFilePath>().FirstOrDefault()?.UncPath;

            if (!string.IsNullOrWhiteSpace(sharedItemPath))
            {
                // Qualified with the same deployment as the container, e.g.
                // "Prod::\\server\shared\res.df".
                var pathName = deploymentName + _Delimiter + sharedItemPath;
                if (!string.IsNullOrWhiteSpace(pathName))
                {
                    var sharedLineageDocument = Graph.Documents.Get(pathName);
                    var containerLineageDocument = Graph.Documents.Get(container.Name);

                    containerLineageDocument.AddDependsOn(sharedLineageDocument.Name);
                    sharedLineageDocument.AddDependent(containerLineageDocument.Name);
                }
            }
        }

        /// <summary>
        /// Loads the subflow an action points to and names it "deployment::filePath". It also
        /// records the container's dependency on it, so every subflow resolution adds a
        /// shared-resource link.
        /// </summary>
        private FlowDocument GetSubflow(FlowDocument container, FlowDocumentItemAction action, string deploymentName)
        {
            var item = (DataflowItemDataSubflow)action.ItemData;
            var subflow = FlowDocument.Load(item.FilePath, Archive);
            // Uses the same qualified-name form as GetDeploymentQualifiedName, so the subflow's
            // nodes line up with a separately added copy under the same deployment.
            subflow.Name = string.Join(_Delimiter, deploymentName, item.FilePath);
            subflow.Name = subflow.Name;
            // Called on every resolution, including the repeat lookups in
            // ProcessIndividualMapping.
            AddSharedResource(container, action, deploymentName);
            return subflow;
        }

        /// <summary>
        /// Links every incoming field of the action to every outgoing field, since a single-record
        /// processor is treated as feeding all outputs from all inputs. Three incoming maps and
        /// four outgoing maps produce twelve links.
        /// </summary>
        private void AddSingleActionInputToOutput(FlowDocument document, FlowDocumentItemAction startAction)
        {
            FlowDocumentItemMap[] outboundMaps = document.Maps.GetAllOutgoingForAction(startAction.Name, true);

            //special exception for function map
            if(startAction.ItemData is DataflowItemDataFunctionMap)
            {
                // For function maps, outgoing maps whose start contains the localized Input11 text
                // are dropped before linking.
                outboundMaps = outboundMaps.Where(x => !x.Start.Contains(Localization.Localizable.Strings.Input11)).ToArray();
            }

            foreach (var map in document.Maps.GetAllIncomingForAction(startAction.Name, true))
            {
                string sourceActionPath = map.End;
                // The element is placed on the action named by the first node of the map's end.
                var sourceAction = document.Actions[sourceActionPath.GetFirstNode('.')];

                string adjustedPath = GetAdjustedPath(sourceActionPath, sourceAction, TreeSearchType.Input);
                var sourceLineageElement = GetOrCreateLineageElement(document, sourceAction, adjustedPath);

                // The inner loop over outgoing maps makes the link count the product of incoming
                // and outgoing map counts.
                foreach (var outboundMap in outboundMaps)
                {
                    var targetAction = document.Actions[outboundMap.TopStartNode];
                    string adjustedPath2 = GetAdjustedPath(outboundMap.Start, targetAction, TreeSearchType.Output);
                    var targetLineageElement = GetOrCreateLineageElement(document, targetAction, adjustedPath2);

                    // Input element upstream, output element downstream.
                    LinkElements(sourceLineageElement, targetLineageElement);
                }
            }
        }

        /// <summary>
        /// First argument is upstream. The end gets depends-on and the start gets dependent, so the
        /// graph can be walked either way.
        /// </summary>
        private static void LinkActions(LineageAction startLineageAction, LineageAction endLineageAction)
        {
            endLineageAction.AddDependsOn(startLineageAction.Name);
            startLineageAction.AddDependent(endLineageAction.Name);
        }

        /// <summary>
        /// Same direction convention as LinkActions, applied to elements.
        /// </summary>
        private static void LinkElements(LineageElement startLineageElement, LineageElement endLineageElement)
        {
            endLineageElement.AddDependsOn(startLineageElement.Name);
            startLineageElement.AddDependent(endLineageElement.Name);
        }

        /// <summary>
        /// Like AddSingleActionInputToOutput, but an input and an output are linked only when their
        /// paths match after one more node is stripped. "In.Name" and "Out.Name" both reduce to
        /// "Name" and are linked; "In.Name" and "Out.Age" are not.
        /// </summary>
        private void AddMirrorInputsToOutputs(FlowDocument document, FlowDocumentItemAction startAction)
        {
            FlowDocumentItemMap[] outboundMaps = document.Maps.GetAllOutgoingForAction(startAction.Name, true);

            foreach (var map in document.Maps.GetAllIncomingForAction(startAction.Name, true))
            {
                string sourceActionPath = map.End;
                var sourceAction = document.Actions[sourceActionPath.GetFirstNode('.')];

                string adjustedPath = GetAdjustedPath(sourceActionPath, sourceAction, TreeSearchType.Input);
                var sourceLineageElement = GetOrCreateLineageElement(document, sourceAction, adjustedPath);

                foreach (var outboundMap in outboundMaps)
                {
                    var targetAction = document.Actions[outboundMap.TopStartNode];
                    string adjustedPath2 = GetAdjustedPath(outboundMap.Start, targetAction, TreeSearchType.Output);
                    var targetLineageElement = GetOrCreateLineageElement(document, targetAction, adjustedPath2);

                    // Compares the paths with the action name and one more leading node removed.
                    if (adjustedPath.StripFirstNode() == adjustedPath2.StripFirstNode())
                    {
                        targetLineageElement.AddDependsOn(sourceLineageElement.Name);
                        sourceLineageElement.AddDependent(targetLineageElement.Name);
                    }
                }
            }
        }
        /// <summary>
        /// Names the element after the document, so identical action and field names in different
        /// documents stay distinct.
        /// </summary>
        private LineageElement GetOrCreateLineageElement(FlowDocument document, FlowDocumentItemAction action, string adjustedPath)
        {
            string docName = document.Name;
            return Graph.GetElement(docName, action, adjustedPath);
        }

        /// <summary>
        /// Returns the path without its first dotted node, e.g. "Sort.In.Name" becomes "In.Name".
        /// The action and path type do not change the result.
        /// </summary>
        private static string GetAdjustedPath(string path, FlowDocumentItemAction action, TreeSearchType pathType = TreeSearchType.NotSpecified)
        {
            var adjustedPath = path;

            return adjustedPath.StripFirstNode();
        }
        /// <summary>
        /// Expresses a path relative to Directory, both wrapped as FilePath values first.
        /// </summary>
        private string GetPathRelativeToDirectory(string absolutePath)
        {
            var dir = new FilePath(Directory, true);
            var file = new FilePath(absolutePath, true);

            return FilePath.GetRelativePath(file.UncPath, dir.UncPath);
        }
    }
}
