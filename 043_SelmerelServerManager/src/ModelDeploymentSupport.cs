/*
 * Manages virtual data model deployments on the current transfer server. It loads and names
 * deployment records, validates them, builds a project archive, uploads the archive and config
 * files to the cluster deployment directory, and saves the record. StartDeployment creates or
 * reuses a trace session and runs AddDeployment on a new thread, which reports each step as trace
 * items under that session id. SavingDeployment is set before that thread starts and cleared in
 * AddDeployment's finally block. VirtualModelDeploymentToolbarBuilder fills two toolbars with
 * command links whose commands get the deployment control as their context.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// All working members are static; the only instance member is the interface's GetSessionId.
	/// </summary>
	public class ModelDeploymentSupport : ISupportsTraceSession
	{
		/// <summary>
		/// Overwritten on every GetDeployments call and set to null by RefreshDeployments.
		/// </summary>
		static VirtualDataModelInfo[] _Deployments;
		/// <summary>
		/// True from StartDeployment until AddDeployment's finally block runs on the worker thread.
		/// </summary>
		public static bool SavingDeployment;

		/// <summary>
		/// Always queries the server; the previous contents of _Deployments are replaced, not
		/// returned.
		/// </summary>
		public static async Task<VirtualDataModelInfo[]> GetDeployments()
		{
			_Deployments = await ServerAsync.LoadVirtualDataModelInfosAsync();
			return _Deployments;
		}

		/// <summary>
		/// Write-only: assigning true drops the stored list, and assigning false does nothing.
		/// </summary>
		public static bool RefreshDeployments
		{
			set
			{
				if (value)
				{
					_Deployments = null;
				}
			}
		}

		/// <summary>
		/// Both properties resolve the current server on each access, so changing the current
		/// server retargets every later call.
		/// </summary>
		public static ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;
		public static ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

		/// <summary>
		/// A proposed name is accepted only if no loaded deployment has exactly that name; this
		/// uses ordinal, case-sensitive inequality, while DeploymentNameAlreadyExists ignores case.
		/// </summary>
		public static async Task<string> GetUniqueName(string name)
		{
			VirtualDataModelInfo[] deployments = await GetDeployments();
			return name.GetUniqueName(proposed => deployments.All(item => proposed != item.Name));
		}

		public static async Task<VirtualDataModelInfo> CreateDeployment(string deploymentName = null)
		{
			var deployment = new VirtualDataModelInfo
						{
								Status = EnumProcessor.GetDescription(VirtualDbStatus.NotDeployed),
							UpdateDtTm = DateTime.UtcNow,					
						};

			// A null or whitespace name falls back to "DataModelDeployment"; any other name goes
			// through MakeValidName before the uniqueness check. Id is left at its default, so the
			// record counts as new.
			deployment.Name = await GetUniqueName(String.IsNullOrWhiteSpace(deploymentName) ? "DataModelDeployment" : Common.MakeValidName(deploymentName));
			deployment.IsActive = true;
			deployment.ServerName = JaldaLinContext.Client.Servers.Current.ServerInfo.ServerName;
			return deployment;
		}

		public static async Task<bool> DeploymentNameAlreadyExists(VirtualDataModelInfo deployment)
		{
			VirtualDataModelInfo[] deployments = await GetDeployments();

			// Id 0 marks an unsaved record, so any case-insensitive match counts. For a saved
			// record, its own entry is excluded by Id: with "Sales" stored as Id 5, checking
			// "sales" with Id 5 gives false, and with Id 0 gives true.
			if (deployment.Id == 0) return deployments.Any(d => String.Compare(d.Name, deployment.Name, true) == 0);

			return deployments.Any(d => String.Compare(d.Name, deployment.Name, true) == 0 && d.Id != deployment.Id);
		}

		static bool SaveDeployment(VirtualDataModelInfo deployment, ClusterInfo clusterInfo = null)
		{
			// Returns false only for a null deployment; server failures surface as exceptions.
			if (deployment == null) return false;
			Server.SaveVirtualDataModelInfo(deployment);
			return true;
		}

		static void SaveCarFileToCluster(VirtualDataModelInfo deployment, ClusterSettings settings,
												bool isQuickDeployment, bool isUpdate)
		{
			// Uploads the local archive under a new GUID-named file in the deployment directory.
			// It blocks on .Result, which runs on the AddDeployment worker thread. It then
			// repoints ArchiveFilePath to the cluster copy, so later code sees the cluster path
			// rather than the local one.
			AddTrace(new TraceItem(string.Format(Localization.Localizable.Messages.CheckingAndCOpyingFilesToDeploymentDir.Text, settings.DeploymentDirectory.UncPath))
			{
				TraceSessionId = deployment.TraceSessionId
			});

			// A fresh GUID per upload means an earlier archive in the same directory is never
			// reused or replaced by name.
			string remotePath = $@"{settings.DeploymentDirectory}{FilePath.DirectorySeparatorChar}{Guid.NewGuid()}{".Car"}";

			var fileUploadSettings = new FileUploadSettings(deployment.ArchiveFilePath.UncPath, FileType.ArchiveProjectFile, remotePath, false);

			string archivePath = ServerAsync.UploadFileOnCluster(fileUploadSettings).Result;

			deployment.ArchiveFilePath = new FilePath(archivePath,true);

			UploadConfigFileOncluster(deployment, settings);
		}

		/// <summary>
		/// Uploads the config only when its path is non-empty; ConfigFilePath itself is
		/// dereferenced without a null check.
		/// </summary>
		static void UploadConfigFileOncluster(VirtualDataModelInfo deployment, ClusterSettings settings)
		{

			if (!string.IsNullOrEmpty(deployment.ConfigFilePath.UncPath))
			{
				string remotePath = $@"{settings.DeploymentDirectory}{FilePath.DirectorySeparatorChar}{Guid.NewGuid()}{".cfg"}";

				string configPath = ServerAsync.UploadFileOnCluster(deployment.ConfigFilePath.UncPath, remotePath,
					FileType.Cfg, false).Result;

				deployment.ConfigFilePath = new FilePath(configPath, true);
			}
		}


		/// <summary>
		/// Resolves the client-side path of the deployed archive in the deployment directory, using
		/// the name from CarFileName.
		/// </summary>
		static string CarFilePath(VirtualDataModelInfo deployment, ClusterSettings settings,
			bool isQuickDeployment, bool isUpdate)
		{
			var fileName = CarFileName(deployment, isQuickDeployment, isUpdate);
			return deployment.GetDeployedArchiveFilePathFromClient(settings.DeploymentDirectory.UncPath, fileName).UncPath;
		}

		/// <summary>
		/// Only a full new deployment keeps the archive's base name. For example, "C:\tmp\abc.car"
		/// yields "abc", while a quick deployment or an update yields an empty string.
		/// </summary>
		static string CarFileName(VirtualDataModelInfo deployment, bool isQuickDeployment, bool isUpdate)
		{
			if (!(isQuickDeployment || isUpdate)) return FilePath.GetFileNameWithoutExtension(deployment.ArchiveFilePath.UncPath);
			return string.Empty;
		}


		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, each throwing
		/// VirtualModelDeploymentException. The order is: model name present, model name at most 90
		/// chars, no invalid file-name chars in Name, cache info when required, model Verify, then
		/// cluster settings.
		/// </summary>
		public static void VerifyDeployment(VirtualDataModelInfo deployment)
		{
			if (string.IsNullOrWhiteSpace(deployment.VirtualDataModelName))
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.PleaseSelectAVirtualModel.Text);

			// A model name of 91 characters fails here; 90 passes.
			if (deployment.VirtualDataModelName.Length > 90)
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.PleaseCheckTheDeploymentNameLength.Text);

			if (deployment.Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.PleaseCheckTheDeploymentNameForInvalidCharacters.Text);

			if (deployment.CacheDbInfo == null && CachingRequired(deployment))
			{
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.PleaseProvideCacheDbInfoForVirtualModelDeployment.Text);
			}

			// Only the first verification message is reported, even when several exist.
			var validationResult = deployment.Verify();
			if (validationResult.Count > 0)
			{
				throw new VirtualModelDeploymentException(
					string.Format("There are verification errors for this model. <{0}>", validationResult[0].Message));
			}

			PerformCopyChecks(deployment, Server.LoadClusterSettings());
		}

		/// <summary>
		/// Component files never need a cache database. For other files, a model that cannot be
		/// loaded (null) is treated as not needing one.
		/// </summary>
		static bool CachingRequired(VirtualDataModelInfo deployment)
		{
			if(deployment.VirtualDataModelName.GetFileType() == FileType.Component)
			{
				return false;
			}

			var dataModelDocument = LoadModel(deployment, JaldaLinContext.GLobalFileContext);

			if (dataModelDocument == null) return false;
			return dataModelDocument.CacheDbInfoRequired;
		}



		/// <summary>
		/// Handles two archive kinds by extension: a project file is opened and the named item
		/// loaded, and a project archive has the model read from a stream inside it. Any other
		/// extension returns null. Exceptions are shown in an error dialog and null is returned.
		/// </summary>
		static DataModelDocumentVirtual LoadModel(VirtualDataModelInfo deployment, IFileContext context)
		{
			if (deployment == null || String.IsNullOrWhiteSpace(deployment.ArchiveFilePath.UncPath)) return null;

			DataModelDocumentVirtual dataModelDocument = null;
			try
			{
				if (Path.GetExtension(deployment?.ArchiveFilePath?.Path)?.ToLower() == FileType.Project.GetExtention().ToLower())
				{
					var project = Project.Load(deployment.ArchiveFilePath.UncPath);
					var projectItem = project.FindItemForRelativePath(deployment.VirtualDataModelName);
					return DataModelDocumentVirtual.Load(project.GetPath(projectItem)) as DataModelDocumentVirtual;
				}

				if (Path.GetExtension(deployment?.ArchiveFilePath?.Path)?.ToLower() == FileType.ArchiveProjectFile.GetExtention().ToLower())
				{
					var carArchive = LorlaviaArchive.Create(deployment.ArchiveFilePath.UncPath, null, true, false);

					using (var str = carArchive.CreateReadStreamDisplayPath(deployment.VirtualDataModelName, context))
					{
						dataModelDocument = new DataModelDocumentVirtualPersister(null,false).LoadXmlFromStream(deployment.VirtualDataModelName, str);
						// The archive is closed inside the using block, before the read stream is
						// disposed.
						carArchive.Close();
					}
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}

			return dataModelDocument;
		}

		/// <summary>
		/// Only project archives are deserialized; any other path returns null. Unlike LoadModel,
		/// exceptions propagate to the caller.
		/// </summary>
		public static DataModelDocument GetDataModelDocument(VirtualDataModelInfo deployment)
		{
			var context = JaldaLinContext.GLobalFileContext;

			if (Path.GetExtension(deployment?.ArchiveFilePath?.Path)?.ToLower() == FileType.ArchiveProjectFile.GetExtention().ToLower())
			{
				var carArchive = LorlaviaArchive.Create(deployment.ArchiveFilePath.UncPath, null, true, false);

				using (var str = carArchive.CreateReadStreamDisplayPath(deployment.VirtualDataModelName, context))
				{
					var model = (DataModelDocument) XmlConverter.XmlToClassObject(str, typeof(DataModelDocument));
					carArchive.Close();
					return model;
				}
			}

			return null;
		}

		public static void DeleteDeployment(VirtualDataModelInfo deployment)
		{
			if (deployment == null) return;
			Server.DeleteVirtualDataModelInfo(deployment);
		}
		static void PerformCopyChecks(VirtualDataModelInfo deployment, ClusterSettings settings)
		{
			// Missing settings fail first. When both directories are missing, one combined message
			// is thrown; otherwise each missing directory gets its own message, and the name check
			// comes last.
			if (settings == null) throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.Clustersettingsnotfound.Text);

			if (String.IsNullOrWhiteSpace(settings.DeploymentDirectory?.UncPath))
				if (String.IsNullOrWhiteSpace(settings.StagingDirectory?.UncPath))
					throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.ClusterDeploymentAndStagingisnotspecifiedPleasespecifydeploymentAndStagingdirectoryinClusterSettings.Text);

			if (String.IsNullOrWhiteSpace(settings.DeploymentDirectory?.UncPath))
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.ClusterDeploymentisnotspecifiedPleasespecifydeploymentdirectoryinClusterSettings.Text);

			if (String.IsNullOrWhiteSpace(settings.StagingDirectory?.UncPath))
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.ClusterStagingisnotspecifiedPleasespecifyStagingdirectoryinClusterSettings.Text);

			if (String.IsNullOrEmpty(deployment.Name))
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.P0IsNotAValidServerName_P1.Text.Replace(Localization.Localizable.Strings.server, Localization.Localizable.Strings.deployment).Replace("{0}", deployment.Name)
				   .TrimEnd(" {1}".ToCharArray()));
		}

		/// <summary>
		/// Without an explicit path, the IDE's current project is used. The archive is built under
		/// a GUID-based unique name in the temp directory. A non-null log path from Build means
		/// errors or warnings occurred, and that is turned into an exception.
		/// </summary>
		public static string BuildProjectCar(string projectPath = null, string documentPath = null)
		{
			projectPath = projectPath ?? IDE.IdeManager.Instance?.ProjectController?.CurrentProjectPath;
			if (string.IsNullOrWhiteSpace(projectPath))
			{
				throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Strings.VirtualModelDeploymentIsAvailableForVirtualModelsThatArePartOfAProject_PleaseAddTheVirtualModelToAProjectAndReopenItBeforeDeploying);
			}

			var destinationDir = TempFileManager.TempDirectory;

			var uniqueArcFileName = FilePath.GetUniqueFileName(destinationDir, Guid.NewGuid().ToString(), FileType.ArchiveProjectFile);

			var path = Path.Combine(destinationDir, uniqueArcFileName);
			if (String.IsNullOrWhiteSpace(projectPath)) throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
			Cursor.Current = Cursors.WaitCursor;
			var archiveLogPath = LorlaviaArchive.Build(projectPath, path, documentPath);
			Cursor.Current = Cursors.Default;

			if (archiveLogPath != null)
				throw new VirtualModelDeploymentException(string.Format(Selmerel.Localization.Localizable.Messages.ArchiveBuildCompletedWithErrorswarnings_LogWasWrittenToP0.Text,
					archiveLogPath));

			return path;
		}


		/// <summary>
		/// After building the archive, sets VirtualDataModelName to the first data model entry
		/// whose file name matches documentPath's file name. If none matches, the name is left
		/// unchanged.
		/// </summary>
		public static void AddCarFileToDeployment(VirtualDataModelInfo deployment, string documentPath)
		{
			string path = BuildProjectCar(documentPath: documentPath);

			deployment.ArchiveFilePath = new FilePath(path, true);

			using (var archive = LorlaviaArchive.Create(deployment.ArchiveFilePath.UncPath, null, true, false))
			{
				var fileList = archive.GetDisplayItemList(FileType.SelmerelDataModelDocument);

				foreach (var file in fileList)
				{
					if (Path.GetFileName(file.Key) == Path.GetFileName(documentPath))
					{
						deployment.VirtualDataModelName = file.Key;
						break;
					}
				}

				archive.Close();
			}
		}

		/// <summary>
		/// With no current server, ServerName becomes null and the trace is silently dropped.
		/// </summary>
		static void AddTrace(TraceItem item)
		{
			item.ServerName = Server?.ServerInfo.ServerName;
			Server?.WriteTrace(item);
		}

		/// <summary>
		/// Runs on the thread started by StartDeployment. It verifies the model, builds the archive
		/// if missing, checks cluster settings, uploads the files, then saves the record, tracing
		/// each step under traceSessionId.
		/// </summary>
		static void AddDeployment(VirtualDataModelInfo deployment, string documentPath,long traceSessionId, DataModelDocumentBase dataModelDocument = null)
		{
			try
			{
				// Decided before the archive is built below, so a deployment that arrives without
				// an archive stays "quick" even after AddCarFileToDeployment fills the path.
				var isQuickDeployment = string.IsNullOrEmpty(deployment.ArchiveFilePath.UncPath);
				var isUpdate = false;
				SavingDeployment = true;


				// A positive Id means the record already exists on the server, so this is an
				// update.
				if (deployment.Id > 0)
				{
					isUpdate = true;
					AddTrace(new TraceItem(Selmerel.Localization.Localizable.Messages.UpdatingDeployment.Text)
					{
						TraceSessionId=traceSessionId
					});
				}

				try
				{
					if (dataModelDocument != null)
					{
						AddTrace(new TraceItem(Selmerel.Localization.Localizable.Messages.VerifyingDataMOdelFOrDeployment.Text)
						{
							TraceSessionId = traceSessionId
						});
						// A failed verification ends the deployment without a dialog; the finally
						// block still clears SavingDeployment.
						if(!dataModelDocument.VerifyDocument(traceSessionId)) return;
					}

				}
				catch (CPException ex)
				{
					// A CPException during verification is traced as an error and also ends the
					// deployment quietly.
					AddTrace(new TraceItem(ex.Message, TraceSeverity.Error) { TraceSessionId = traceSessionId });
					return;
				}

				if (String.IsNullOrWhiteSpace(deployment.ArchiveFilePath.UncPath))
				{
					AddTrace(new TraceItem(Selmerel.Localization.Localizable.Messages.BuildingProjectArchiveFileFOrDeployment.Text)
					{
						TraceSessionId = traceSessionId
					});
					AddCarFileToDeployment(deployment,documentPath);
				}


				// Settings are loaded fresh here rather than reusing those read by
				// VerifyDeployment.
				var settings = Server.LoadClusterSettings();
				PerformCopyChecks(deployment, settings);

				AddTrace(new TraceItem(Selmerel.Localization.Localizable.Messages.SavingDeploymentInRepository.Text)
								{
									TraceSessionId=traceSessionId
								});

				deployment.TraceSessionId = traceSessionId;
						// Status is reset to NotDeployed before the upload, for updates as well as
						// new deployments.
						deployment.Status = EnumProcessor.GetDescription(VirtualDbStatus.NotDeployed);
						SaveCarFileToCluster(deployment, settings, isQuickDeployment, isUpdate);

				// Saving comes after the uploads so the stored record holds the cluster paths, not
				// the local ones.
				if (SaveDeployment(deployment))
				{
					AddTrace(new TraceItem(Localization.Localizable.Messages.DeploymentHasBeenSuccessfullyCreated.Text)
									{
										TraceSessionId=traceSessionId
									});
				}
			}
			catch (Exception ex)
			{
				// Any other failure is traced with full error info and also shown to the user.
				AddTrace(new TraceItem(string.Format(Localization.Localizable.Messages.ErrorInDeployment.Text, ex.Message))
				{
					TraceSessionId=traceSessionId, Severity = TraceSeverity.Error, ErrorInfo = new ErrorInfo(ex)
				});
				InfoBox.ShowError(ex);
			}
			finally
			{
				SavingDeployment = false;
			}
		}

		/// <summary>
		/// Returns -1 for a null deployment. Otherwise it reuses a positive TraceSessionId or
		/// creates a new server session, starts the worker thread, and returns at once so the
		/// caller can follow the session's trace.
		/// </summary>
		public static long StartDeployment(VirtualDataModelInfo deployment, string documentPath, DataModelDocumentBase dataModelDocument = null)
		{


			if (deployment == null) return -1;

			SavingDeployment = true;
			var sessionId = deployment.TraceSessionId > 0 ? deployment.TraceSessionId : GetSessionId(deployment, documentPath);
			// A new Thread is a foreground thread by default, so it keeps running even if the
			// caller moves on.
			var thread = new Thread(() => AddDeployment(deployment, documentPath,sessionId,dataModelDocument));
			thread.Start();
			return sessionId;
		}

		static long GetSessionId(VirtualDataModelInfo deployment, string documentPath)
		{
			// The session name and description are the same text, both built by GetDescription.
			var newSession = new TraceSession {Document = documentPath,
				SessionName =BuildSessionName(deployment), Description = GetDescription(deployment) };
			return Server.CreateNewTraceSession(newSession);
		}

		static string GetDescription(VirtualDataModelInfo deployment)
		{
			return "Virtul Model Deployment for " + deployment.VirtualDataModelName;
		}

		static string BuildSessionName(VirtualDataModelInfo deployment)
		{
			return GetDescription(deployment);
		}

		public int GetSessionId()
		{
			return -1;
		}
	}

	public class VirtualModelDeploymentToolbarBuilder : ToolBarBuilderBase
	{
		private readonly VirtualModelDeploymentControl _Control;

		public VirtualModelDeploymentToolbarBuilder(VirtualModelDeploymentControl control)
		{
			_Control = control;
		}

		/// <summary>
		/// The type must have a parameterless constructor and derive from
		/// VirtualModelDeploymentCommandBase, or the cast throws. Each call creates a new command
		/// bound to the control.
		/// </summary>
		QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink CreateSchedulerLink(Type commandClass, 
													QuaneniaSoftware.UI.WinForms.Controls.Bars.BarManager barManager)
		{
			var command = (VirtualModelDeploymentCommandBase) Activator.CreateInstance(commandClass);
			command.ContextControl = this._Control;
			return MakePopupMenuLink(command, barManager);
		}

		public void BuildToolbar(QuaneniaSoftware.UI.WinForms.Controls.Bars.ToolBar toolBar)
		{
			var barManager = IdeManager.BarManager;

			// List toolbar: refresh, show log and user access.
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandRefreshDeploymentList), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandShowDeploymentLog), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(VirtualModelDeploymentUsersAccess), barManager));
			toolBar.BarManager = barManager;
		}

		public void BuildItemToolbar(QuaneniaSoftware.UI.WinForms.Controls.Bars.ToolBar toolBar)
		{
			var barManager = IdeManager.BarManager;

			// Item toolbar: add, save, remove, then a split button whose default command is the
			// documentation generator, with two generation links in its drop-down.
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(VirtualModelDeploymentCommandAddDeployment), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(VirtualModelDeploymentCommandSaveDeployment), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(VirtualModelDeploymentCommandRemoveDeployment), barManager));

			var generateDocumentationCommand = new ToolBarSplitButtonCommand(CreateCommand(typeof(VirtualModelDeploymentCommandDocumentationGenerator)));

			AddLink(generateDocumentationCommand.DefaultCommandLinks, CreateSchedulerLink(typeof(VirtualModelDeploymentCommandGenerateDocumentation), barManager));
			AddLink(generateDocumentationCommand.DefaultCommandLinks, CreateSchedulerLink(typeof(VirtualModelDeploymentCommandGenerateBusinessDocumentation), barManager));

			toolBar.CommandLinks.Add(generateDocumentationCommand.CreateCommandLink());
			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Same as CreateSchedulerLink without wrapping the command in a link; used for the split
		/// button's default command.
		/// </summary>
		VirtualModelDeploymentCommandBase CreateCommand(Type commandType)
		{
			var command = (VirtualModelDeploymentCommandBase)Activator.CreateInstance(commandType);
			command.ContextControl = this._Control;
			return command;
		}
	}
}
