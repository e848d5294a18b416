/*
 * Holds helpers around compiled Atl scripts, served readers and a shared-source lookup.
 * AtlRepairFile reloads dataprep documents, compiles their query and writes back the last action
 * of the current dataset. AtlServer asks AtlServerResourceManager to build a reader and hands the
 * caller a Guid. Later calls look that Guid up to fetch rows in batches or read metadata, and an
 * error stored on the reader info is rethrown by those later calls. ProjectWatcherAtlProjectRepo
 * turns project events into adds, refreshes and removals on the static SharedSourcesDictionary,
 * keyed by file name without extension.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System.Collections.Concurrent;
using Selmerel.Transfer.Server;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.Edi;
using Selmerel.Versioning;
using Selmerel.Localization;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Data_Model.Flow_Generators;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.DataTransfer
{
	public class AtlRepairFile : DataModelOperation
	{
		public List<string> FilesToProcess;

		public AtlRepairFile(IEnumerable<string> files)
		{
			// The sequence is materialized once, so the work list is fixed when the operation is
			// built.
			FilesToProcess = files.ToList();
		}

		public override void StartTask()
		{
			RaiseProgressEvent("Repairing Dataprep", false);
			// Resolved once and passed to the compiler for every file.
			var repoPath = JaldaLinContext.ProjectController.GetArchive().Path;

			foreach (var itemPath in FilesToProcess)
			{
				RaiseProgressEvent($"Processing File {Path.GetFileNameWithoutExtension(itemPath)}", false);
				// Any failure on one file is caught here and the loop continues with the next
				// file.
				try
				{
					DataprepPersister dataprepPersister = new DataprepPersister();
					DataprepDocument doc = dataprepPersister.LoadXmlFromFile(itemPath);
					// Documents that fail to load or have no query are skipped without being
					// saved.
					if (doc == null || string.IsNullOrEmpty(doc?.Query))
						continue;
					AtlScript script = Dataflow_and_Workflow.Data_Model.Flow_Generators.AtlFlowBuilder.AtlScriptCompiler.GetCompiledScript(doc.Query, repoPath);
					if (script == null)
						continue;
					// If the checker is not an AtlTypeChecker or has no current dataset, the file
					// is left untouched.
					AtlTypeChecker checker = script.CurrentTypeChecker as AtlTypeChecker;
					if (string.IsNullOrEmpty(checker?.CurrentDatasetName))
						continue;
					// Only PreviewAction is replaced before the document is written back to the
					// same path.
					doc.PreviewAction = checker.GetDatasetLastAction(checker.CurrentDatasetName);
					dataprepPersister.SaveXmlToFile(doc, itemPath);
					JaldaLinContext.ProjectController?.FileModified(itemPath);
				}
				catch (Exception)
				{

				}
			}
			// This is the only progress call that passes true.
			RaiseProgressEvent($"Process Completed!", true); ;
		}
	}

	public class AtlServer
	{
		private readonly AtlServerResourceManager ResourceManager;

		public AtlServer()
		{
			ResourceManager = new AtlServerResourceManager();
		}

		public Guid ExecuteReader(IAtlContext query)
		{
			// The handler is attached to the processor's UnhandledException event and turns the
			// reported error info into an exception thrown on whichever thread raises the event.
			void RaiseUnhandledException(object sender, UnhandledErrorEventArgs args)
			{
				throw new Exception(args.ErrorInfo.Message, args.ErrorInfo.BuildException());
			}

			var reader = ResourceManager.CreateAtlReader(query, RaiseUnhandledException);
			// Callers keep only this Id, and FetchNext and GetReaderMetadata use it to find the
			// reader again.
			return reader.Id;
		}

		/// <summary>
		/// The enumerator lives on readerInfo, so each new iteration resumes where the previous one
		/// stopped. When it runs out, IsEof is set and every later iteration yields nothing.
		/// </summary>
		private IEnumerable<IDataObject> FetchNext(int count, AtlServerReaderInfo readerInfo)
		{
			CheckReader(readerInfo);

			var enumerator = readerInfo.Enumerator;
			while (!readerInfo.IsEof)
			{
				if (!enumerator.MoveNext())
				{
					readerInfo.IsEof = true;
					break;
				}

				var row = enumerator.Current;
				yield return row;
			}
		}

		/// <summary>
		/// Each pass builds a fresh iterator and takes one element, so it advances the shared
		/// enumerator by exactly one row. With count 3 and two rows left, the call returns two
		/// objects and sets IsEof, and the next call returns an empty array. A count of zero or
		/// less returns an empty array without checking the reader.
		/// </summary>
		public AtlServerDataObject[] FetchNext(Guid reader, int count)
		{
			var readerInfo = ResourceManager.GetReaderInfo(reader);
			try
			{
				var resultData = new List<AtlServerDataObject>();

				while (resultData.Count < count)
				{
					var row = FetchNext(count, readerInfo).FirstOrDefault();
					if (row == null)
						break;

					// Each row is serialized to bytes with WriteToBytes.
					var dataObject = new AtlServerDataObject
					{
						Data = row.WriteToBytes()
					};
					resultData.Add(dataObject);
				}

				return resultData.ToArray();
			}
			catch (Exception ex)
			{
				{
					// The error is stored so that later CheckReader calls, from FetchNext or
					// GetReaderMetadata, rethrow it. The exception thrown here carries only the
					// message.
					readerInfo.ErrorInfo = new ErrorInfo(ex);
					throw new Exception(ex.Message ?? "");
				}
			}
		}

		public Transfer.AtlReaderMetadata GetReaderMetadata(Guid reader)
		{
			var readerInfo = ResourceManager.GetReaderInfo(reader);
			CheckReader(readerInfo);
			
			return readerInfo.Meta;
		}

		private void CheckReader(AtlServerReaderInfo readerInfo)
		{
			// A stored error takes precedence over a missing reader or missing metadata.
			if (readerInfo.ErrorInfo != null)
				throw readerInfo.ErrorInfo.BuildException();
			if (readerInfo.DataReader == null || readerInfo.Meta == null)
				throw new Exception("Exception Here");
		}
	}

	[Serializable]
	public class AnalyticsContext : IAnalyticsContext
	{
		public AnalyticsContext() { }

		public string ActionName { get; set; }

		public IFlowItemData ItemData { get; set; }

		public StatsPreviewType PreviewType { get; set; }

	}

	public class AtlServerResourceManager
	{
		/// <summary>
		/// Thread-safe map from reader Id to its resource record.
		/// </summary>
		private ConcurrentDictionary<Guid, Transfer.AtlServerResourceInfo> Resources = new ConcurrentDictionary<Guid, Transfer.AtlServerResourceInfo>();

		public AtlServerResourceManager()
		{
		}

		public AtlServerReaderInfo GetReaderInfo(Guid reader)
		{
			var res = GetResourceInfo(reader);
			return res.ReaderInfo;
		}

		private Transfer.AtlServerResourceInfo GetResourceInfo(Guid id)
		{
			// An unknown id throws AdmServerException. A found entry has LastUsed refreshed on
			// every lookup, including each FetchNext batch.
			if (!Resources.TryGetValue(id, out var serverResource))
				throw new AdmServerException(Localizable.Messages.ADMServer_P0P1NotFound_ThisP0MayHaveBeenDeletedOrTimedOut.Text);

			serverResource.LastUsed = DateTime.Now;
			return serverResource;
		}

		/// <summary>
		/// Creates a server reader
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="errorHandler">The error handler.</param>
		public AtlServerReader CreateAtlReader(IAtlContext context, EventHandler<UnhandledErrorEventArgs> errorHandler)
		{
			var dataReader = CreateReader();
			// The handler is attached before Initialize so errors raised during initialization
			// also reach it.
			if (dataReader is IProcessor processor)
			{
				processor.UnhandledException += errorHandler;
				processor.Initialize();
			}

			var reader = new AtlServerReader();
			var readerResource = CreateResourceInfo(reader);
			// The resource is registered under reader.Id before Meta and Enumerator are filled in.
			var readerInfo = readerResource.ReaderInfo = new AtlServerReaderInfo
			{
				QueryText = context.Query,
				DataReader = dataReader
			};

			readerInfo.Meta = new Transfer.AtlReaderMetadata((MetaObject)dataReader.Meta);
			// ReadToEnd is lazy, so no record is read until FetchNext first moves the enumerator.
			readerInfo.Enumerator = ReadToEnd(dataReader).GetEnumerator();

			return reader;

			IRecordReader CreateReader()
			{
				// The context is compiled and type-checked, then wrapped in a dataflow reader with
				// a null second argument.
				var compiledScript = AtlProcessor.BuildAndTypeCheckAtlCommand(context);
				var script = new AtlScript(compiledScript)
				{
					AtlContext = context
				};

				return new AtlReaderDataflow(script, null);
			}
		}

		private Transfer.AtlServerResourceInfo CreateResourceInfo(Transfer.AtlServerObject obj)
		{
			var res = new Transfer.AtlServerResourceInfo
			{
				CreatedOn = DateTime.Now,
				LastUsed = DateTime.Now,
				IdelTimeout = TimeSpan.FromSeconds(60),
				ServerResource = obj
			};
			// On a duplicate Id, TryAdd keeps the existing entry, and the returned record is not
			// stored.
			Resources.TryAdd(obj.Id, res);

			return res;
		}

		internal static IEnumerable<IDataObject> ReadToEnd(IRecordReader atlReader)
		{
			// Yields CurrentRecord after each successful Read and stops at the first false.
			while (atlReader.Read())
			{
				yield return atlReader.CurrentRecord;
			}
		}
	}

	public class DocumentResolutionParameters
	{
		public bool ProcessingLineage = false;
		public bool isPreview = true;
	}

	/// <summary>
	/// Only Modified, Added, Deleted and ProjectChanged act on shared sources. Every other callback
	/// returns true without doing anything.
	/// </summary>
	public class ProjectWatcherAtlProjectRepo : IProjectObserver
	{
		/// <summary>
		/// All instance methods of SharedSourcesDictionary operate on the static
		/// SharedSourceDictionary, so reassigning this field does not change which dictionary is
		/// read or written.
		/// </summary>
		private SharedSourcesDictionary Repository = SharedSourcesDictionary.SharedSourceDictionary;

		private Project Project => Project.Current;

		public bool SuspendAutoSave { get; set; }

		public bool ProjectClosing()
		{
			return true;
		}

		public bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
		{
			return true;
		}

		public bool Opened(ProjectItemFile item)
		{
			return true;
		}

		public bool Closed(ProjectItemFile item)
		{
			return true;
		}

		public bool Saved(ProjectItemFile item)
		{
			return true;
		}

		public bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
		{
			return true;
		}

		public bool Excluded(ProjectItem[] item, ProjectItemFolder container)
		{
			return true;
		}

		public bool Unexcluded(ProjectItem[] item, ProjectItemFolder container)
		{
			return true;
		}

		public bool StatusChanged(ProjectItem[] items, ProjectItemFolder container)
		{
			return true;
		}

		public bool Modified(ProjectItem item)
		{
			// Only Dp, ReportMining and Df files are handled, and their entry is replaced with a
			// freshly loaded action.
			if (item is ProjectItemFile file && file.Name.GetFileType() is FileType.Dp or FileType.ReportMining or FileType.Df)
			{
				var itemPath = Project.Current.GetPath(file);
				Repository.ModifyItem(itemPath);
			}

			return true;
		}

		public bool Added(ProjectItem[] items, ProjectItemFolder container)
		{
			// Every item with one of these types must be a ProjectItemFile, or Cast throws.
			var dsls = items.Where(c => c.Name.GetFileType() == FileType.Dp || c.Name.GetFileType() == FileType.ReportMining || c.Name.GetFileType() == FileType.Df).Cast<ProjectItemFile>().ToList();
			foreach (var item in dsls)
			{
				Repository.AddItem(item);
			}

			return true;
		}

		public bool Deleted(ProjectItem[] items, ProjectItemFolder container)
		{
			// When the shared-sources folder is among the deleted items, all of its members are
			// removed and the individually listed files are not processed.
			var sharedFolder = items.Where(item => item is ProjectItemFolder).Cast<ProjectItemFolder>().FirstOrDefault(item => item.Name.Equals(Localizable.Strings.ProjectFolderSharedSources));
			var dsls = items.Where(e => e.Name.GetFileType() == FileType.Dp || e.Name.GetFileType() == FileType.ReportMining || e.Name.GetFileType() == FileType.Df).Cast<ProjectItemFile>();
			if (sharedFolder != null)
			{
				foreach (ProjectItem folderMember in sharedFolder.Members)
				{
					// The key is the extension-stripped name, matching the one used when adding.
					Repository.RemoveItem(Path.GetFileNameWithoutExtension(folderMember.Name));
				}
			}
			else if (dsls != null)
			{
				foreach (var dsl in dsls)
				{
					Repository.RemoveItem(Path.GetFileNameWithoutExtension(dsl.Name));
				}
			}
			return true;
		}

		public void ProjectChanged(Project newProject)
		{
			if (!string.IsNullOrEmpty(newProject?.Name))
			{
				// The repository path is updated before the reload below so that SharedActions
				// reflect the new project.
				AtlProjectRepository.Instance.Path = newProject.Name;
			}
			Repository = new SharedSourcesDictionary();
			// Clearing the static dictionary drops all entries from the previous project before
			// LoadDictionary refills it.
			SharedSourcesDictionary.SharedSourceDictionary.Clear();
			Repository.LoadDictionary();
		}

		public void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
		{
		}

		public void CheckDelete(ProjectItem[] items)
		{
		}

		public void CheckRename(ProjectItem item)
		{
		}
	}

	public class SharedSourcesDictionary : Dictionary<string, FlowDocumentItemAction>
	{
		/// <summary>
		/// The single store that every static and instance method reads and writes.
		/// </summary>
		public static SharedSourcesDictionary SharedSourceDictionary = new SharedSourcesDictionary();

		public static FlowDocumentItemAction GetSharedAction(string name)
		{
			// Null, empty and unknown names return null instead of throwing.
			if (string.IsNullOrEmpty(name))
				return null;
			if (!SharedSourceDictionary.ContainsKey(name))
				return null;
			return SharedSourceDictionary[name];
		}

		public void LoadDictionary()
		{
			foreach (var dsl in AtlProjectRepository.Instance.SharedActions)
			{
				if (dsl != null)
				{
					// Actions without a template name are skipped, and for duplicate names TryAdd
					// keeps the first one.
					if (!string.IsNullOrEmpty(dsl.ActionTemplateName))
					{
						var name = Path.GetFileNameWithoutExtension(dsl.ItemData.DisplayName);
						SharedSourceDictionary.TryAdd(name, dsl);
					}
				}
			}
		}

		public void RemoveItem(string key)
		{
			SharedSourceDictionary.Remove(key);
		}

		public void AddItem(ProjectItemFile item)
		{
			var itemPath = Project.Current.GetPath(item);
			var itemName = Path.GetFileNameWithoutExtension(item.Name);
			var docAction = GetDocumentAction(itemPath, itemPath.GetFileType());
			// TryAdd leaves any existing entry in place, whereas ModifyItem overwrites through the
			// indexer. The stored action may be null.
			SharedSourceDictionary.TryAdd(itemName, docAction);
		}

		public void ModifyItem(string filePath)
		{
			var name = Path.GetFileNameWithoutExtension(filePath);
			SharedSourceDictionary[name] = GetDocumentAction(filePath, filePath.GetFileType());
		}

		/// <summary>
		/// Dispatches on the file type. Unknown types get an empty action, and null results from
		/// the loaders are returned unchanged.
		/// </summary>
		public FlowDocumentItemAction GetDocumentAction(string documentName, FileType fileType)
		{
			FlowDocumentItemAction action;
			switch (fileType)
			{
				case FileType.ReportMining:
					action = LoadReportMiningAction(documentName);
					break;
				case FileType.Dp:
					action = LoadDataprepAction(documentName);
					break;
				default:
					if (fileType == FileType.Df)
					{
						action = LoadDataflowAction(documentName);
					}
					else
					{
						action = new FlowDocumentItemAction();
					}
					break;
			}

			return action;
		}

		/// <summary>
		/// Only the first action of the flow is used. The result is null when there is no action or
		/// its ItemData is not ISharedSource, and otherwise the action is renamed to the file name
		/// without extension.
		/// </summary>
		private FlowDocumentItemAction LoadDataflowAction(string documentName)
		{
			var document = FlowDocument.Load(documentName);
			var action = document.Actions.FirstOrDefault();
			if (action == null)
				return null;

            action.Name = Path.GetFileNameWithoutExtension(documentName);
            if (action == null || !(action.ItemData is ISharedSource))
				return null;
			
			return action;
		}

		private FlowDocumentItemAction LoadReportMiningAction(string documentPath)
		{
			var action = new FlowDocumentItemAction(
				FlowTemplateLoader.Instance.Get("ReportMining"),
				Path.GetFileNameWithoutExtension(documentPath) ?? "");

			// The template's item data must be DataflowItemDataUd, or null is returned.
			if (!(action.ItemData is DataflowItemDataUd reportMiningItemData))
				return null;

			reportMiningItemData.ReportMiningDefinitionFilePath = new SharedResourceFilePath(documentPath);
			reportMiningItemData.LoadLayout();

			// We load the ud document and get the underlying file path.
			var ud = UdDocument.Load(documentPath, null);
			// The data file path comes from the UNC path of the UD document's sample file.
			reportMiningItemData.FilePath = ud.SampleFilePath.UncPath;

			return action;
		}

		private FlowDocumentItemAction LoadDataprepAction(string documentPath)
		{
			var action = new FlowDocumentItemAction(
				 FlowTemplateLoader.Instance.Get("Dataprep"),
				 Path.GetFileNameWithoutExtension(documentPath) ?? "");

			// The template's item data must be DataflowItemDataDataprep, or null is returned.
			if (!(action.ItemData is DataflowItemDataDataprep itemData))
				return null;

			itemData.FilePath = documentPath;
			itemData.LoadLayout();

			return action;
		}
	}
}
