/*
 * Builds a lineage graph linking flow documents, their actions and fields, shared resources, data
 * sources, deployments and jobs, and reports progress through ProgressEvent. A path given to
 * AddDocument is loaded, hashed, named "deployment::path" and, for dataflows, replaced by its form
 * with shared items resolved; the document overload then registers it and passes each action to
 * AddAction. AddAction links actions along the document's maps and links fields through
 * expressions, single-processor pass-through and mirror layouts. Every graph key goes through
 * GetQualifiedPath, which keeps an optional deployment prefix and makes the path relative to the
 * archive directory. DedeupGraph merges documents stored under the same hash.
 */
namespace Selmerel.Transfer
{
	using Localization;
	using System;
	using System.Collections;
	using Selmerel.Core;
	using Selmerel.DataTransfer;
	using Selmerel.RulesEngine;
	using Selmerel.Transfer.Dataflow;
	using Selmerel.Transfer.Server;
	using Selmerel.Transfer.Workflow;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Event Args class for Lineage Builder progress reporting.
	/// </summary>
	public class LineageBuilderEventArgs : EventArgs
    {
        #region Constructors

        public LineageBuilderEventArgs(string mssg)
        {
            Message = mssg;
        }

        #endregion

        #region Properties

        public string Message { get; }

        #endregion
    }

	/// <summary>
	/// Progress report for one document. When Message is set the report is an error, and ToString
	/// formats only the message.
	/// </summary>
	public class LineageGraphEventArgs : EventArgs
	{
		public string DocumentPath { get; set; }

		public DocumentAction Action { get; set; }

		public string Message { get; set; }

		public override string ToString()
		{
			if (string.IsNullOrEmpty(Message))
			{
				// Without a message the text is the path and then the action, e.g. path "x" with
				// action Add gives "x Add".
				return String.Format("{0} {1}", DocumentPath, Action);
			}
			else
			{
				return String.Format(Localizable.Strings.ErrorP0, Message);
			}
		}
	}

	public class LineageGraphCompletedEventArgs : EventArgs
	{
		#region Properties

		public LineageGraph Graph { get; set; }
		public ErrorInfo ErrorInfo { get; set; }

		#endregion Properties
	}

	public class LineageGraphBuilder
    {
	    #region Properties

	    public event EventHandler<LineageGraphEventArgs> ProgressEvent;

	    public event EventHandler<EventArgs> Completed;

	    #region Record Level Properties

	    /// <summary>
	    /// Every add and remove call changes this same graph, so one builder collects lineage
	    /// across all the documents it is given.
	    /// </summary>
	    public LineageGraph Graph = new LineageGraph();

		public static bool LineageRunning = false;
	    /// <summary>
	    /// When true, a subflow action is followed into the subflow document, so links attach to
	    /// the subflow's input and output actions instead of to the subflow action itself.
	    /// </summary>
	    public bool ResolveSubflows = true;

	    
	    #endregion

	    /// <summary>
	    /// Groups lineage documents by content hash so that DedeupGraph can find duplicates.
	    /// </summary>
	    private LineageDocumentHash _DocumentHash = new LineageDocumentHash();

		public LineageGraphBuilder(IArchive archive)
		{
			Archive = archive;
		}

		/// <summary>
		/// Uses the archive's path, or, when there is no archive, CurrentlyOpenProject from
		/// JaldaLinContext.DataViewer.
		/// </summary>
		private string ArchivePath => Archive?.Path ?? JaldaLinContext.DataViewer?.CurrentlyOpenProject;

	    /// <summary>
	    /// Directory of the archive path with a trailing backslash, or null when there is no path;
	    /// bob makes document paths relative to it.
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

		#region Event Handling

		private void RaiseProgressEvent(string documentPath, DocumentAction action)
		{
			ProgressEvent?.Invoke(this, new LineageGraphEventArgs()
			{
				DocumentPath = documentPath,
				Action = action,
			});
		}

		private void RaiseProgressEvent(LineageGraphEventArgs args)
		{
			ProgressEvent?.Invoke(this, args);
		}

		#endregion


	    #region Public Methods

	    /// <summary>
	    /// Splits an optional deployment prefix off at "::", passes the rest through bob and joins
	    /// the two again. Because empty entries are removed, "::path" (a null deployment joined in)
	    /// yields one entry and comes back without a prefix. For "a::b::c" only a and b are used.
	    /// </summary>
	    public string GetQualifiedPath(string documentName)
	    {
		    var split = documentName.Split(new[] {"::"}, StringSplitOptions.RemoveEmptyEntries);
		    string DocumentResolutionParameterSpec = null;
		    string path = null;

		    if (split.Length > 1)
		    {
			    DocumentResolutionParameterSpec = split[0];
			    path = split[1];
		    }
		    else
		    {
			    path = split[0];
		    }

		    var qualifiedRelativePath = bob(path);

		    if (split.Length > 1)
			{
				return String.Join("::", DocumentResolutionParameterSpec, qualifiedRelativePath);
			}

			return qualifiedRelativePath;
		}


		/// <summary>
		/// Merges each group of documents that share a hash into the first document of the group.
		/// </summary>
		internal void DedeupGraph()
		{
			foreach (var list in _DocumentHash.GetListsContainingDuplicates())
			{
				DedupList(list);
			}
		}

		private void DedupList(List<LineageDocument> docList)
		{	
			// The first document is kept; each later one adds its job and deployment dependencies
			// and its dependents to it, and is removed from the graph by name.
			var lowestOrder = docList.First();

			for (int i = 1; i < docList.Count; i++)
			{
				var docToMerge = docList[i];

				lowestOrder.DependsOnJobs.AddRange(docToMerge.DependsOnJobs);
				lowestOrder.DependsOnDeployments.AddRange(docToMerge.DependsOnDeployments);

				LineageDocumentAction action = new LineageDocumentAction()
				{
					FilePath = docToMerge.Name,
					Action = DocumentAction.Remove
				};
				// A Remove action goes through BuildLineage to RemoveDocument.
				BuildLineage(action);

				foreach (var dependee in docToMerge.Dependents)
				{
					lowestOrder.Dependents.Add(dependee);
				}
			}
		}

        /// <summary>
        /// Used to update the lineage based on the filesystem changes
        /// </summary>
        public void BuildLineage(LineageDocumentAction action)
        {
	        // Chooses the work by action kind: Add also passes the deployment name, Remove and
	        // Replace use only the path, and any other kind does nothing.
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

		public void RemoveDocument(string documentPath, bool raiseProgress = true)
		{
			Graph.RemoveDocument(documentPath);
		}

		/// <summary>
		/// Only flow documents are replaced. The document is added again with no deployment name,
		/// so its key has no deployment prefix.
		/// </summary>
		public void ReplaceDocument(string documentPath)
		{
			if (!documentPath.IsFlowDocument())
			{
				return;
			}

			RemoveDocument(documentPath, false);
			AddDocument(documentPath, null);
		}

		/// <summary>
		/// Puts an already loaded document in place of its old entry and reports Replace; the
		/// document is added with no deployment and no hash.
		/// </summary>
		public void ReplacementDocument(FlowDocument document)
		{
			RemoveDocument(document.Name);
			AddDocument(document);
			RaiseProgressEvent(document.Name, DocumentAction.Replace);
		}

		/// <summary>
		/// Each path is added with no deployment name; AddDocument turns its failures into progress
		/// events, so one bad file does not stop the rest.
		/// </summary>
		public void AddDocuments(IEnumerable<string> documents)
		{
			foreach (var document in documents)
			{
				AddDocument(document);
			}
		}

		/// <summary>
		/// Only the seven listed file types count as flow documents; empty or blank input is
		/// rejected before GetFileType runs.
		/// </summary>
		private bool IsFlowDocument(string pathOrExtension)
		{
			if (string.IsNullOrWhiteSpace(pathOrExtension))
            {
                return false;
            }

            var fileType = pathOrExtension.GetFileType();

            switch(fileType)
            {
                case FileType.WorkflowDocument:
                case FileType.Mdl:
                case FileType.ReportModelDocument:
                case FileType.HierarchyFlatDocument:
                case FileType.EdiFlatDocument:
                case FileType.EDIMappingDocument:
                case FileType.DataFlowDocument:
	                return true;
            }

            return false;
		}

        /// <summary>
        /// Loads a file and adds it to the graph. Flow documents are loaded and added. A data model
        /// sync settings file instead becomes a dependent of its source and destination model
        /// documents. Other file types return with no event, and any exception is reported as an
        /// error progress event instead of being thrown.
        /// </summary>
        public void AddDocument(string documentPath, string deploymentName = null)
        {
            try
            {
	            if (IsFlowDocument(documentPath))
	            {
		            var document = FlowDocument.Load(documentPath, (IProjectContext)Archive, new GlobalFileContext());

		            // The hash is taken from the document as loaded, before it is renamed and
		            // before its shared items are resolved.
		            var hash = document.ComputeMD5();
		            // With a null deployment this gives "::path", which GetQualifiedPath reduces
		            // to the relative path alone.
		            document.Name = String.Join("::", deploymentName, documentPath);

					if (documentPath.GetFileType() == FileType.DataFlowDocument)
		            {
			            if (document is DataflowDocument dfd)
			            {
				            var dsgnCtx = new DocumentResolutionParameters()
				            {
					            isPreview = false, ProcessingLineage = true
				            };

				            // The resolved copy takes over the loaded document's archive path and
				            // name, so it is stored under the same graph keys.
				            var resolvedFlow = FlowDocument.ResolveSharedItems(dfd, dsgnCtx);
				            resolvedFlow.ArchivePath = document.ArchivePath;
				            resolvedFlow.Name = document.Name;
				            document = resolvedFlow;
			            }
		            }

		            AddDocument(document, deploymentName, hash);
	            }
	            else if (documentPath.GetFileType() == FileType.DataModelSyncSettingDocument)
	            {
		            var loader = new LoadSettingsDocumentPersister();
		            var settings = loader.LoadXmlFromFile(documentPath);
		            if (!string.IsNullOrEmpty(settings?.SourceDataModel?.DbInfo?.FilePath))
		            {
			            // The settings file is added as a dependent of the model document it
			            // names; both sides are keyed by their qualified paths.
			            var doc = Graph.Documents.Get(GetQualifiedPath(settings.SourceDataModel.DbInfo.FilePath));
			            doc.AddDependent(GetQualifiedPath(String.Join("::", deploymentName, documentPath)));
		            }

		            if (!string.IsNullOrEmpty(settings?.DestinationDataModel?.DbInfo?.FilePath))
		            {
			            var doc = Graph.Documents.Get(GetQualifiedPath(settings.DestinationDataModel.DbInfo.FilePath));
			            doc.AddDependent(GetQualifiedPath(String.Join("::", deploymentName, documentPath)));
		            }
	            }
	            else
	            {
		            return;
	            }
	            // The success event prefixes the path with "Document#", while the error event
	            // below uses the bare path.
	            RaiseProgressEvent("Document#" + documentPath, DocumentAction.Add);
            }
            catch (Exception ex)
            {
                var args = new LineageGraphEventArgs();
                args.Action = DocumentAction.Add;
                args.DocumentPath = documentPath;
                args.Message = String.Format(Localizable.Messages.ErrorAddingP0_P1.Text, documentPath, ex.Message);
                RaiseProgressEvent(args);
            }
        }

		/// <summary>
		/// Registers a loaded document. It stamps the graph's update time, skips names that qualify
		/// to blank, records the deployment and the hash, and then adds every action. With a
		/// LorlaviaArchiveSqlite archive, the archive's name is also recorded as a deployment the
		/// document depends on.
		/// </summary>
		public void AddDocument(FlowDocument document, string deploymentName = null, string hash = null)
		{
			this.Graph.UpdateDtTm = DateTime.Now;
			if (string.IsNullOrWhiteSpace(GetQualifiedPath(document.Name)))
			{
				return;
			}

			AddDeployment(deploymentName);

			var lineageDocument = Graph.Documents.Get(GetQualifiedPath(document.Name));
			lineageDocument.DocumentHash = hash;
			_DocumentHash.Add(hash, lineageDocument);

			if (Archive is LorlaviaArchiveSqlite)
			{
				lineageDocument.DependsOnDeployments.Add(((LorlaviaArchiveSqlite)Archive).Name);
			}
			foreach (FlowDocumentItemAction action in document.Actions)
			{
				AddAction(document, action, lineageDocument, deploymentName);
			}
		}

		private void AddDeployment(string deploymentName)
		{
			// A null deployment is not recorded, which covers documents added without one.
			if (deploymentName == null)
			{
				return;
			}

			Graph.Deployments.Add(deploymentName);
		}

		/// <summary>
		/// Records the job's name as a job that the job's document depends on.
		/// </summary>
		public void AddJob(ScheduledJob job, Deployment dep)
		{
			var documentPath = GetDocumentPath(job, dep);

			Graph.Documents.Get(GetQualifiedPath(documentPath)).DependsOnJobs.Add(job.Name);
		}

		private static string GetDocumentPath(ScheduledJob job, Deployment dep)
		{
			// With a named deployment the key is "deployment::start item"; otherwise the job's own
			// file path is used.
			return dep is { Name: not null }
				? String.Join("::", dep?.Name, job.ArchiveStartItem)
				: job.FilePath;
		}

		/// <summary>
		/// Adds one action's lineage: its shared resource and data source links first, then links
		/// between fields inside the action, then action and field links along each outgoing map.
		/// When subflows are resolved, the subflow's output action stands in for the subflow
		/// action, and its lineage action and elements are also stored under keys made from the
		/// outer document and action name.
		/// </summary>
		private void AddAction(FlowDocument document, FlowDocumentItemAction action, LineageDocument lineageDocument, string deploymentName)
		{
			// Collects expression texts under "action.field" keys; a map whose start matches a key
			// fetches its start element with those texts.
			Dictionary<string, List<string>> recPathes = new Dictionary<string, List<string>>();

			AddSharedResource(document, action, deploymentName);

			AddDataSource(document, action, lineageDocument);

			FlowDocument containerOfInterest;
			LineageAction lineageActionOfInterest;
			FlowDocumentItemAction actionOfInterest;
			if (ResolveSubflows && action.IsSubflow)
			{
				var subflow = (SubDataflowDocument)GetSubflow(document, action, deploymentName);
				var subflowAction = subflow.GetSubflowOutput();

				// A subflow with no output action adds nothing more for this action.
				if (subflowAction == null)
				{
					return;
				}

				lineageActionOfInterest = Graph.DocumentActions.Get(GetQualifiedPath(subflow.Name), subflowAction);
				Graph.DocumentActions[GetQualifiedPath(document.Name) + "||" + action.Name] = lineageActionOfInterest;
				containerOfInterest = subflow;
				actionOfInterest = subflowAction;
			}
			else
			{
				lineageActionOfInterest = Graph.DocumentActions.Get(GetQualifiedPath(document.Name), action);
				containerOfInterest = document;
				actionOfInterest = action;
			}

			// Without outbound metadata the action keeps only its shared resource, data source and
			// action entries.
			if (action.OutboundMeta == null)
			{
				return;
			}
			
			// Single-processor actions, other than element-level pass-through and rules, link
			// every input field to every output field; set transformations link fields only when
			// they use mirror layouts.
			if (!action.IsSubflow 
			    && action.IsSingleProcessor && !(action.ItemData is IElementLevelPassthruSingleTransformation)
			    && !(action.ItemData is DataflowItemDataRules))
			{
				AddSingleActionInputToOutput(document, action, lineageActionOfInterest);
			}
			else if (action.ItemData is IElementLevelPassthruSetTransformation setTrx)
			{
				if (setTrx.IsUsingMirrorLayouts)
				{
					AddMirrorInputsToOutputs(document, action, lineageActionOfInterest);
				}
			}

			// For actions with expressions, each layout field gets an element keyed by the
			// expressions that concern it, and each object its own expression reads is linked in
			// as a source.
			if (action.ItemData is IHasExpression)
			{
				var designerContext = document.GetDesignerContext(action.Name);
				var ni = (action.ItemData as IHasExpression).CreateInterpreter(designerContext);

				foreach (var field in (action.ItemData as IHasLayout).Layout.Fields)
				{
					var recField = field;
					List<string> path = new List<string>();
					if (action.ItemData is Selmerel.Transfer.Dataflow.DataflowItemDataFilter)
					{
						// For filters, a filter expression counts for a field when its text
						// contains the field name, so matching is by substring.
						path = ((Selmerel.Transfer.Dataflow.DataflowItemDataFilter)(action.ItemData)).Expressions
							.Where(x => x.Expression != null).Where(x => x.Expression.Contains(recField.Name))
							.Select(x => x.Expression).ToList();
					}
					if (!string.IsNullOrEmpty(recField.Expression))
					{
						path.Add(recField.Expression);	
					}
						
					// Duplicate expression texts are dropped before they are recorded.
					path = path.DistinctBy(x => x).ToList();

					if (path.Count() > 0)
					{
						if (!recPathes.ContainsKey(action.Name + "." + recField.Name))
						{
							recPathes.Add(action.Name + "." + recField.Name, path.ToList());
						}
						else
						{
							recPathes[action.Name + "." + recField.Name].AddRange(path.ToList());
						}
					}

					if (recField != null && path.Count() >= 1)
					{
						var docName = GetQualifiedPath(document.Name);
						var fieldLineageElement = Graph.GetElement(docName, action, recField.Name, path.ToList());
						if (!string.IsNullOrEmpty(recField.Expression))
						{
							var dependencies = DependencyGenerator.GetDependencies(recField.Expression, ni);

							foreach (ObjectPath objectPath in dependencies)
							{
								// The last node of each dependency path names the field that is
								// read; that field's element is linked as a source of this field.
								LinkElements(Graph.GetElement(docName, action, objectPath.LastNode.Name), fieldLineageElement);

							}
						}
					}
				}
			}

			// Actions that start a dataflow or workflow job also link their inputs to the
			// variables of the flow they start.
			if (action.ItemData is WorkflowItemDataStartDataflowJob2 || action.ItemData is WorkflowItemDataStartWorkflowJob2)
			{
				ConnectInputsToVariables(document, action, deploymentName);
			}

			foreach (var map in document.Maps.GetAllOutgoingForAction(action.Name, true))
			{
				// TopEndNode names the target action; when subflows are resolved, a subflow target
				// is replaced by the subflow's input action.
				var endAction = document.Actions[map.TopEndNode];

				FlowDocument endActionContainer = (ResolveSubflows && endAction.IsSubflow) ? GetSubflow(document, endAction, deploymentName) : document;
				FlowDocumentItemAction endActionOfInterest = (ResolveSubflows && endAction.IsSubflow) ? (endActionContainer as SubDataflowDocument).GetSubflowInput() : endAction;
				var endLineageAction = Graph.DocumentActions.Get(GetQualifiedPath(endActionContainer.Name), endActionOfInterest);

				lineageActionOfInterest.AddDependent(endLineageAction.Name);
				endLineageAction.AddDependsOn(lineageActionOfInterest.Name);

				var startItem = map.Start;
				// The first dotted node of a map path names the action, so stripping it leaves the
				// field path within the action.
				startItem = startItem.StripFirstNode('.');

				// A database source used as a set transformation has one more leading node, which
				// is stripped as well.
				if (action.ItemData is DataflowItemDataSourceDatabase && action.TemplateType == FlowActionTemplateType.SetTransformation)
				{
					startItem = startItem.StripFirstNode('.');
				}

				// The path from before the subflow strip is kept so the element can also be stored
				// under the outer document's key.
				string unstrippedStartNode = startItem;

				if (ResolveSubflows && action.IsSubflow)
					startItem = startItem.StripFirstNode('.');

				// A map start with recorded expression texts fetches its element together with
				// those texts.
				LineageElement startLineageElement = recPathes.ContainsKey(map.Start) ? Graph.GetElement(GetQualifiedPath(containerOfInterest.Name), actionOfInterest, startItem, recPathes[map.Start])
												 											  : Graph.GetElement(GetQualifiedPath(containerOfInterest.Name), actionOfInterest, startItem);
				if (ResolveSubflows && action.IsSubflow)
				{
					Graph.Elements[$"{GetQualifiedPath(document.Name)}||{action.Name}||{unstrippedStartNode}"] = startLineageElement;
				}
				
				var endItem = map.End;
				endItem = endItem.StripFirstNode('.');

				if (endActionOfInterest.ItemData is DataflowItemDataDestinationDatabase)
				{
					endItem = endItem.StripFirstNode('.');
				}

				string unstrippedEndNode = endItem;

				if (ResolveSubflows && endAction.IsSubflow)
					endItem = endItem.StripFirstNode('.');

				// When the start action is a destination database, one more node is stripped from
				// the end path.
				if (action.ItemData is DataflowItemDataDestinationDatabase)
				{
					endItem = endItem.StripFirstNode('.');
				}

				LineageElement endLineageElement = Graph.GetElement(GetQualifiedPath(endActionContainer.Name), endActionOfInterest, endItem);

				if (ResolveSubflows && endAction.IsSubflow)
				{
					Graph.Elements[$"{GetQualifiedPath(document.Name)}||{endAction.Name}||{unstrippedEndNode}"] = endLineageElement;
				}
				
				//2nd level
				startLineageElement.AddDependent(endLineageElement.Name);
				endLineageElement.AddDependsOn(startLineageElement.Name);
			}
		}

		/// <summary>
		/// Loads the job file that a start-job action runs and links the start action to that
		/// flow's variables action. Each input element after the first is then linked from
		/// "Input.&lt;name&gt;" on the start action to the variable with the same name.
		/// </summary>
		private void ConnectInputsToVariables(FlowDocument document, FlowDocumentItemAction startAction,
			string deploymentName = null)
		{
			if (startAction.ItemData is WorkflowItemDataStartFlowJobBase jobAction)
			{
				var dataflowQualifiedPath =
					GetQualifiedPath(String.Join("::", deploymentName, jobAction.JobFilePath.UncPath));

				FlowDocumentItemAction variableAction = null;

				var container = FlowDocument.Load(jobAction.JobFilePath.UncPath, (IProjectContext)Archive, new GlobalFileContext());
                container.Name = String.Join("::", deploymentName, jobAction.JobFilePath.UncPath);
				variableAction = container.GetVariablesAction();
				
				// These are the elements of the first object referenced by the inbound metadata;
				// the loop below starts at index 1.
				var inputElement = ((MetaObject)((IList)jobAction.InboundMeta.Referenced)[0]).Elements;

				var startLineageAction = Graph.DocumentActions.Get(GetQualifiedPath(document.Name), startAction);

				var variableLineageAction = Graph.DocumentActions.Get(dataflowQualifiedPath, variableAction);

				LinkActions(startLineageAction, variableLineageAction);
				for (int i = 1; i < inputElement.Count; i++)
				{
					var map = new FlowDocumentItemMap();
					map.UniqueId = Guid.NewGuid();
					string variableName = inputElement[i].Name;

                    var fileSourceField = Graph.Elements.Get(dataflowQualifiedPath, variableAction, variableName);

                    LinkElements(
						Graph.Elements.Get(GetQualifiedPath(document.Name), startAction,"Input." + variableName), 
						 fileSourceField);
				}
			}
		}

		/// <summary>
		/// For a shared-item action, links the shared action to this action and makes this document
		/// depend on the shared item's document, then returns. Otherwise the action's first
		/// shared-resource file path, qualified with the deployment, becomes a document that this
		/// one depends on.
		/// </summary>
		private void AddSharedResource(FlowDocument container, FlowDocumentItemAction action, string deploymentName)
		{
			if (action.IsSharedItem)
			{
				// Paths are made relative to Directory before SharedItemPath is used as a key.
				action.SetRelativePaths(Directory);
				var lineageAction = Graph.SharedActions.Get(GetQualifiedPath(action.SharedItemPath.Path));
				lineageAction.AddDependent(Graph.DocumentActions.Get(GetQualifiedPath(container.Name), action).Name);

				var containerLineageDocument = Graph.Documents.Get(GetQualifiedPath(action.SharedItemPath.Path));
				var currentLineageDocument = Graph.Documents.Get(GetQualifiedPath(container.Name));

				currentLineageDocument.AddDependsOn(containerLineageDocument.Name);
				containerLineageDocument.AddDependent(currentLineageDocument.Name);
				return;
			}

			var filePath = action.ItemData.FilePaths.OfType<SharedResourceFilePath>().FirstOrDefault()?.UncPath;
			
			if (!string.IsNullOrWhiteSpace(filePath))
			{
                var sharedUncPath = GetQualifiedPath(String.Join("::", deploymentName, filePath));

                if (string.IsNullOrWhiteSpace(sharedUncPath))
                {
                    return;
                }

                var containerLineageDocument = Graph.Documents.Get(sharedUncPath);
				var currentLineageDocument = Graph.Documents.Get(GetQualifiedPath(container.Name));
				
				currentLineageDocument.AddDependsOn(containerLineageDocument.Name);
				containerLineageDocument.AddDependent(currentLineageDocument.Name);
			}
		}

		/// <summary>
		/// Adds the action's source description to the document's list once. Only a non-blank
		/// description also makes the action a dependent of that data source, but a blank one is
		/// still added to the list.
		/// </summary>
		private void AddDataSource(FlowDocument container, FlowDocumentItemAction action, LineageDocument lineageDocument)
		{
			var sourceDescription = action.ItemData.GetLineageSourceInfo();
			if(!lineageDocument.DataSources.Contains(sourceDescription))
				lineageDocument.DataSources.Add(sourceDescription);
			
		
			if (!string.IsNullOrWhiteSpace(sourceDescription))
			{
				Graph.DataSources.Get(sourceDescription).Dependents.Add(Graph.DocumentActions.Get(GetQualifiedPath(container.Name), action).Name);
			}
		}

		/// <summary>
		/// Loads the subflow file, names it with the qualified "deployment::path", and also runs
		/// AddSharedResource for the calling action.
		/// </summary>
		private FlowDocument GetSubflow(FlowDocument container, FlowDocumentItemAction action, string deploymentName)
		{
			var subflowItem = (DataflowItemDataSubflow)action.ItemData;
			var subflow = FlowDocument.Load(subflowItem.FilePath, (IProjectContext)Archive, new GlobalFileContext());
            subflow.Name = String.Join("::", deploymentName, subflowItem.FilePath);
            subflow.Name = GetQualifiedPath(subflow.Name);
			AddSharedResource(container, action, deploymentName);

			return subflow;
		}

		/// <summary>
		/// Links every incoming field to every outgoing field of a single-processor action, e.g. 2
		/// incoming and 3 outgoing maps give 6 links. For function maps, outgoing maps that start
		/// from an ".Input." path are left out.
		/// </summary>
		private void AddSingleActionInputToOutput(FlowDocument document, FlowDocumentItemAction startAction,
		                                          LineageAction startLineageAction)
		{
			var endMaps = document.Maps.GetAllOutgoingForAction(startAction.Name, true);

			if (startAction.ItemData is DataflowItemDataFunctionMap)
			{
				endMaps = endMaps.Where(x => !x.Start.Contains(".Input.")).ToArray();
			}

			var startMaps = document.Maps.GetAllIncomingForAction(startAction.Name, true);

			foreach (var startMap in startMaps)
			{
				//Create inbound to outbound shallow map
				var start = startMap.End;

				// The first node of the incoming map's end selects the action whose element is
				// used as the source.
				var startActionExt = document.Actions[start.GetFirstNode('.')];
				var startPath = GetAdjustedPath(start, startActionExt, TreeSearchType.Input);
				var startElement = Graph.GetElement(GetQualifiedPath(document.Name), startActionExt, startPath);

				foreach (var map in endMaps)
				{
					var endActionExt = document.Actions[map.TopStartNode];

					var endPath = GetAdjustedPath(map.Start, endActionExt, TreeSearchType.Output);

					var endElement = Graph.GetElement(GetQualifiedPath(document.Name), endActionExt, endPath);

					LinkElements(startElement, endElement);
				}
			}
		}

		/// <summary>
		/// Links are written in both directions so the graph can be followed from either end.
		/// </summary>
		private static void LinkActions(LineageAction startLineageAction, LineageAction endLineageAction)
		{
			endLineageAction.AddDependsOn(startLineageAction.Name);
			startLineageAction.AddDependent(endLineageAction.Name);
		}

		private static void LinkElements(LineageElement startLineageElement, LineageElement endLineageElement)

		{
			endLineageElement.AddDependsOn(startLineageElement.Name);
			startLineageElement.AddDependent(endLineageElement.Name);
		}

		/// <summary>
		/// Works like the single-processor case, but an input links to an output only when both
		/// paths match after one more node is dropped. For example, map end "A.Input.Id" becomes
		/// "Input.Id" and then "Id", and map start "A.Output.Id" becomes "Output.Id" and then "Id",
		/// so the two are linked.
		/// </summary>
		private void AddMirrorInputsToOutputs(FlowDocument document, FlowDocumentItemAction startAction,
			LineageAction startLineageAction)
		{
			var endMaps = document.Maps.GetAllOutgoingForAction(startAction.Name, true);
			var startMaps = document.Maps.GetAllIncomingForAction(startAction.Name, true);

			foreach (var startMap in startMaps)
			{
				//Create inbound to outbound shallow map
				var start = startMap.End;

				var startActionExt = document.Actions[start.GetFirstNode('.')];
				var startPath = GetAdjustedPath(start, startActionExt, TreeSearchType.Input);
				var startElement = Graph.GetElement(GetQualifiedPath(document.Name), startActionExt, startPath);

				foreach (var map in endMaps)
				{
					var endActionExt = document.Actions[map.TopStartNode];
					var endPath = GetAdjustedPath(map.Start, endActionExt, TreeSearchType.Output);

					var endElement = Graph.GetElement(GetQualifiedPath(document.Name), endActionExt, endPath);

					if (startPath.StripFirstNode('.') == endPath.StripFirstNode('.'))
					{
						endElement.AddDependsOn(startElement.Name);
						startElement.AddDependent(endElement.Name);
					}
				}
			}
		}

		/// <summary>
		/// Drops the first dotted node, the action name, from a map path.
		/// </summary>
		private static string GetAdjustedPath(string path, FlowDocumentItemAction action, TreeSearchType pathType = TreeSearchType.NotSpecified)
		{
			return path.StripFirstNode('.');
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Makes a path relative to Directory by passing the UNC forms to FilePath.GetRelativePath;
		/// GetQualifiedPath calls it for every graph key.
		/// </summary>
		private string bob(string absolutePath)
		{
			var directory = new FilePath(Directory);
			var path = new FilePath(absolutePath);

			return FilePath.GetRelativePath(path.UncPath, directory.UncPath);
		}

		#endregion Private Methods
	}
}
