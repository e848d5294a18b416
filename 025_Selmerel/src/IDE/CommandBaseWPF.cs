/*
 * Base class for IDE commands. It holds what menus and toolbars show: localized text from the
 * descriptor, images, shortcut keys and subcommands. RunCommand and RunPopupCommand record usage,
 * check Enabled or PopupEnabled, then run Perform synchronously under a wait cursor or run
 * PerformAsync in the background. GetAllowed combines product type, a public command list, login
 * state and per-user permissions into IsAllowed and IsPopupAllowed. File and folder pickers switch
 * between the cloud file browser and local dialogs, saving the last chosen directory under a
 * DefaultManager tag for the next call. Server helpers report whether the server is down and
 * whether the cluster settings table exists.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.DataContracts;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Core;
using ICommand = Selmerel.Core.ICommand;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.IDE
{
	public class CommandBaseWPF : DisposableBase, INamed, ICommand
	{
		private const string LoginCommand = "ServerCommandUserLogin";
		private const string LogoutCommand = "ServerCommandUserLogout";

		/// <summary>
		/// Matched in GetAllowed against the runtime type name, not Name; these commands are
		/// allowed whether or not a user is logged in and without any permission lookup.
		/// </summary>
		private readonly string[] PublicAccessCommands =
		{
			LoginCommand,
			"ServerCommandUserFirstTimeLogin",
			LogoutCommand,
			"ServerExplorerCommandConnectToServer",
			"HelpCommandAbout",
			"HelpCommandContents",
			"CommunityCommandSupport",
			"CommunityCommandKnowledgeBase",
			"CommunityCommandHome",
			"CommunityCommandTwitter",
			"CommunityCommandLinkedIn",
			"CommunityCommandFacebook",
			"CommunityCommandSupportGenerateDiagnosticsFile",
			"DockWindowViewChangeColorScheme"
		};

		/// <summary>
		/// Only consulted while no user is logged in; these commands are then allowed only when the
		/// current server reports its repository as unavailable.
		/// </summary>
		private readonly string[] RepositoriesCommand =
		{
			"ServerCommandAddTenant",
			"ServerCommandBuildRepositoryAndConfigure",
			"ServerCommandBuildRepository",
			"ServerCommandGenerateRepositoryCreateScript",
			"ServerCommandUpgradeRepository",
			"ServerExplorerCommandServerConfigure",
			"ProjectCommandBuildArchive",
			"Save",
			"StandardCommandSave",
			"DocumentWindowContextCommandSave",
			"DocumentWindowContextCommandSaveAndClose",
			"ServerCommandBuildMultiTenantRepository",
			"ServerCommandChangeMultiTenantDatabase"
		};

		private System.Windows.Controls.Control _ContextControl;
		private LocalizableCommand _descriptor;
		private string _ToolTipText;
		private object _MenuImage;
		private object _ToolbarImage;

		protected CommandBaseWPF()
		{
			// Defaults to the runtime type name; subclasses may overwrite it, for example with
			// "Copy", which changes FullName and usage tracking but not the permission lookup,
			// since that uses GetType().Name.
			Name = this.GetType().Name;
		}

		public List<AKeys> ShortcutKeys { get; } = new();

		public List<ICommand> SubCommands { get; } = new();

		public List<string> DocumentWindowTypes { get; } = new();

		protected IdeFormInterface Form => IdeManager.Instance.Form;

		public System.Windows.Controls.Control ContextControl
		{
			get => _ContextControl;
			// Each CommandBaseWPF subcommand gets the same control, and its own setter passes it
			// further down, so a whole tree of subcommands shares one context.
			set
			{
				_ContextControl = value;
				foreach (CommandBaseWPF comm in SubCommands.OfType<CommandBaseWPF>())
					comm.ContextControl = value;
			}
		}

		protected ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;
		protected ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

		public LocalizableCommand Descriptor
		{
			get { return _descriptor; }
			set
			{
				// A null descriptor is ignored, so the previous descriptor, menu text and tooltip
				// stay in place.
				if (value == null)
					return;
				_descriptor = value;
				MenuItemText = _descriptor.MenuItemText;
				TooltipText = _descriptor.TooltipText;
			}
		}

		public string Name { get; set; }

		protected virtual void Perform()
		{
		}
        /// <summary>
        /// The default runs the synchronous Perform through AsyncHelpers.Start; commands with real
        /// asynchronous work override this and set IsAsync.
        /// </summary>
        protected virtual async Task PerformAsync()
        {
            await AsyncHelpers.Start(() =>
            {
                Perform();
            });
        }

        protected bool IsConfirmed(IdeFormInterface owner, string message)
		{
			return InfoBoxInvoker.ShowYesNo(owner, message);
		}

		protected void NotYetImplemented()
		{
			InfoBoxWPF.Show(Localizable.Messages.ThisFeatureIsNotYetImplemented.Text);
		}
		protected ImageSource GetImage(string imageId)
		{
			return IconManager.GetImage(imageId);
		}

		protected ImageSource GetIcon(string iconID)
		{
			return IconManager.GetIcon(iconID);
		}

		protected string GetFileToRead(string description, FileType fileType, string tagForNextTimeDefault)
		{
			return GetFileToRead(description, new[] { fileType }, tagForNextTimeDefault);
		}

		protected string GetFileToRead(string description, FileType[] fileTypes, string tagForNextTimeDefault)
		{
			return GetFile(description, fileTypes, FileUsage.Read, tagForNextTimeDefault);
		}

		protected string[] GetFilesToRead(string description, FileType fileType, string tagForNextTimeDefault)
		{
			return GetFilesToRead(description, new[] { fileType }, tagForNextTimeDefault);
		}

		protected string[] GetFilesToRead(string description, FileType[] fileTypes, string tagForNextTimeDefault)
		{
			return GetFiles(description, fileTypes, FileUsage.Read, tagForNextTimeDefault, true);	
		}

		protected async Task<string[]> GetFilesToReadAsync(string description, FileType[] fileTypes, string tagForNextTimeDefault)
		{
			return await GetFilesAsync(description, fileTypes, FileUsage.Read, tagForNextTimeDefault, true);
		}

		protected string GetFileToWrite(string description, FileType fileType, string tagForNextTimeDefault, string filePath = null)
		{
			return GetFileToWrite(description, new[] { fileType }, tagForNextTimeDefault, filePath);
		}

		protected string GetFileToWrite(string description, FileType[] fileTypes, string tagForNextTimeDefault, string filePath = null)
		{
			return GetFile(description, fileTypes, FileUsage.Write, tagForNextTimeDefault, filePath);
		}

		/// <summary>
		/// Returns the first chosen path, or an empty string when the picker returns null or
		/// nothing, so callers test for empty rather than null.
		/// </summary>
		private string GetFile(string description, FileType[] fileTypes, FileUsage usage, string tagForNextTimeDefault, string filePath = null)
		{
			var ans = GetFiles(description, fileTypes, usage, tagForNextTimeDefault, false, filePath);
			return (ans != null && ans.Length > 0) ? ans[0] : string.Empty;
		}

		protected string GetDirectory(string description, FileUsage fileUsage, string defaultPath = null)
		{
			// In the cloud the browser works on the resource catalog and always stores its
			// directory under the shared "_FileOpenDefaultTag"; blank results become null.
			if (JaldaLinContext.IsCloudDeployment)
			{
				FileBrowserOptions defaultOptions = new FileBrowserOptions()
				{
					Context = JaldaLinContext.Client.ResourceCatalogContext,
					Usage = fileUsage,
					IsDirectory = true,
					PriorityFileType = FileType.Directory,
					FileTypes = new[] { FileType.GdeLocalDirectory },
					DirectoryDefaultTag = "_FileOpenDefaultTag"
				};
				var dirPath = GetFilePathUIWPF.FileBrowserInvoker.GetFilePath(defaultOptions);
				if (!string.IsNullOrWhiteSpace(defaultOptions.DirectoryPath))
					DefaultManager.SetDefault("_FileOpenDefaultTag", defaultOptions.DirectoryPath);
				return string.IsNullOrWhiteSpace(dirPath) ? null : dirPath;
			}
			else
			{
				return GetLocalDirectory(description, defaultPath);
			}
		}

		public static string GetLocalDirectory(string description, string defaultPath = null)
		{
			var folderPaths = ShowFolderSelectionDialog(description, defaultPath, false);

			// A cancelled dialog yields an empty array, for which FirstOrDefault gives null.
			return folderPaths?.FirstOrDefault();
		}
		
		public static string[] GetLocalDirectories(string description, string defaultPath = null)
		{
			return ShowFolderSelectionDialog(description, defaultPath, true);
		}

		private static string[] ShowFolderSelectionDialog(string description, string defaultPath, bool multiSelect)
		{
			// The last argument marks the dialog as a folder picker, unlike the file dialog in
			// GetLocalFiles.
			var dialog = new FileSelectionDialogWPF(new[] { FileType.GdeLocalDirectory }, FileUsage.Read, defaultPath ?? string.Empty, true) {
				MultiSelect = multiSelect,
				InitialDirectory = string.IsNullOrEmpty(description) ? DefaultManager.GetDefault("_FileOpenDefaultTag") : description,
				CombinedFilterDescription = description
			};
			// Cancelling returns an empty array here, whereas GetLocalFiles returns null on
			// cancel.
			if (dialog.Show() != MessageBoxResult.OK)
			{
				return Array.Empty<string>();
			}
			if (!string.IsNullOrEmpty(dialog.DirectoryPath))
				DefaultManager.SetDefault("_FileOpenDefaultTag", dialog.DirectoryPath);
			// In single-select mode the one chosen path is put into FilePaths, so both modes
			// return an array.
			if (!multiSelect)
				dialog.FilePaths = new[] { dialog.FilePath };
			return dialog.FilePaths;
		}

		private string[] GetFiles(string description, FileType[] fileTypes, FileUsage usage, string tagForNextTimeDefault, bool multiSelect, string filePath = null)
		{
			if (JaldaLinContext.IsCloudDeployment)
			{
				FileBrowserOptions defaultOptions = new FileBrowserOptions()
				{
					Context = JaldaLinContext.Client.ProjectController?.GetProjectContext() ?? JaldaLinContext.Client.ResourceCatalogContext,
					Usage = usage,
					IsDirectory = false,
					PriorityFileType = FileType.Directory,
					FileTypes = fileTypes,
					MultiSelect = multiSelect,
					DirectoryDefaultTag = tagForNextTimeDefault,
					FilePath = filePath ?? string.Empty
				};
				var filesPath = GetFilePathUIWPF.FileBrowserInvoker.GetFilePaths(defaultOptions);

				// Whatever DirectoryPath the options carry after the browser returns is saved
				// under the caller's tag as the next starting directory.
				if (!string.IsNullOrWhiteSpace(defaultOptions.DirectoryPath))
					DefaultManager.SetDefault(tagForNextTimeDefault, defaultOptions.DirectoryPath);
				
				return filesPath;
				}
				else
				{
					return GetLocalFiles(description, fileTypes, usage, tagForNextTimeDefault, multiSelect, filePath);
				}
			}

		private async Task<string[]> GetFilesAsync(string description, FileType[] fileTypes, FileUsage usage, string tagForNextTimeDefault, bool multiSelect, string filePath = null)
		{
			// Same as GetFiles, except that the cloud browser is awaited; the local dialog branch
			// still runs synchronously.
			if (JaldaLinContext.IsCloudDeployment)
			{
				FileBrowserOptions defaultOptions = new FileBrowserOptions()
				{
					Context = JaldaLinContext.Client.ProjectController?.GetProjectContext() ?? JaldaLinContext.Client.ResourceCatalogContext,
					Usage = usage,
					IsDirectory = false,
					PriorityFileType = FileType.Directory,
					FileTypes = fileTypes,
					MultiSelect = multiSelect,
					DirectoryDefaultTag = tagForNextTimeDefault,
					FilePath = filePath ?? string.Empty
				};
				var filesPath = await GetFilePathUIWPF.FileBrowserInvoker.GetFilePathsAsync(defaultOptions);

				if (!string.IsNullOrWhiteSpace(defaultOptions.DirectoryPath))
					DefaultManager.SetDefault(tagForNextTimeDefault, defaultOptions.DirectoryPath);

				return filesPath;
			}
			else
			{
				return GetLocalFiles(description, fileTypes, usage, tagForNextTimeDefault, multiSelect, filePath);
			}
		}

		public string[] GetLocalFiles(string description, FileType[] fileTypes, FileUsage usage, string tagForNextTimeDefault, bool multiSelect, string filePath = null, string dialogTitle = null)
		{
			var dialog = new FileSelectionDialogWPF(fileTypes, usage, filePath ?? string.Empty, false)
			{
				MultiSelect = multiSelect,
				InitialDirectory = DefaultManager.GetDefault(tagForNextTimeDefault),
				AddCombinedFilter = true,
				CombinedFilterDescription = description,
				Title = dialogTitle ?? string.Empty
			};

			// Unlike the folder dialog, cancel returns null here, which GetFile turns into an
			// empty string.
			if (dialog.Show() != MessageBoxResult.OK)
			{
				return null;
			}

			// The dialog opened in the directory stored under this tag; storing its final
			// directory back makes the next picker with the same tag open there.
			if (!string.IsNullOrEmpty(dialog.DirectoryPath))
				DefaultManager.SetDefault(tagForNextTimeDefault, dialog.DirectoryPath);
			
			if (!multiSelect)
				dialog.FilePaths = new[] { dialog.FilePath };
			
			return dialog.FilePaths;
		}

		protected override void Dispose(bool disposing)
		{
			// Clearing ContextControl through its setter also clears it on every CommandBaseWPF
			// subcommand.
			if (disposing)
				ContextControl = null;
		}

		#region ICommand implementation

		public string CheckGroupName { get; set; }

		public bool IsCheckable { get; protected set; }

		public string Category { get; protected set; }

		/// <summary>
		/// With Category "Edit" and Name "Copy" this gives "Edit.Copy"; an unset Category gives
		/// ".Copy".
		/// </summary>
		public string FullName => Category + "." + Name;

		public string TooltipText
		{
			get
			{
				// An empty or null tooltip falls back to the menu text.
				return !string.IsNullOrEmpty(_ToolTipText) ? _ToolTipText : MenuItemText;
			}
			set
			{
				_ToolTipText = value;
			}
		}

		public string Description { get; protected set; }

		public object MenuImage
		{
			get { return _MenuImage; }
			// Null assignments are ignored, so an image once set cannot be cleared through this
			// property.
			set { if (value != null) { _MenuImage = value; } }
		}

		public object ToolbarImage
		{
			get { return _ToolbarImage; }
			set { if (value != null) { _ToolbarImage = value; } }
		}

		public string MenuItemText { get; private set; }

		public void RunPopupCommand()
		{
			if (IsAsync)
			{
				// Not awaited: the call returns at once, and RunPopupCommandAsync shows any
				// exception in an error box.
				AsyncHelpers.Start(() => RunPopupCommandAsync());
			}
			else
			{
				// Usage is recorded before the enabled check, so attempts on a disabled command
				// are counted too; exceptions from Perform on this path are not caught here.
				UsageTracker.UpdateCommandUsage(FullName);
				var prevCursor = (Form as WPF.IdeForm).Window.Cursor;
				(Form as WPF.IdeForm).Window.Cursor = Cursors.Wait;
				try
				{
					if (ContextControl != null && PopupEnabled)
					{
						Perform();
					}
				}
				finally
				{
					(Form as WPF.IdeForm).Window.Cursor = prevCursor;
				}
			}
		}

		public async Task RunCommandAsync()
		{
			await RunCommandAsync(() => Enabled);
		}

		public async Task RunPopupCommandAsync()
		{
			await RunCommandAsync(() => ContextControl != null && PopupEnabled);
		}

		/// <summary>
		/// The condition runs inside the try, so an exception from Enabled or PopupEnabled is shown
		/// in the same error box as one from PerformAsync.
		/// </summary>
		private async Task RunCommandAsync(Func<bool> condition)
		{
			UsageTracker.UpdateCommandUsage(FullName);
			try
			{
				if (condition())
				{
					await PerformAsync();
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		/// <summary>
		/// Chooses between the background path and the synchronous wait-cursor path in RunCommand
		/// and RunPopupCommand.
		/// </summary>
		public bool IsAsync { get; protected set; }

		public void RunCommand()
		{
			if (IsAsync)
			{
				AsyncHelpers.Start(() => RunCommandAsync());
			}
			else
			{
				UsageTracker.UpdateCommandUsage(FullName);
				var prevCursor = (Form as WPF.IdeForm).Window.Cursor;
				(Form as WPF.IdeForm).Window.Cursor = Cursors.Wait;
				try
				{
					if (Enabled)
					{
						Perform();
					}
				}
				finally
				{
					(Form as WPF.IdeForm).Window.Cursor = prevCursor;
				}
			}
		}
		#endregion

		private bool GetAllowed()
		{
			// The Ultimate product type allows every command before any login or permission check.
			if (JaldaLinContext.ProductType == ProductType.Ultimate) return true;

			var permissions = JaldaLinContext.UserAccess.CommandPermissions;

			var allPremssions = JaldaLinContext.UserAccess.AllCommandPermissions;

			string commandName = this.GetType().Name;

			// this condition is to allow certain commands that are at public scope.
			if (PublicAccessCommands.Contains(commandName))
				return true;

			// Without a login only the login command and, while the repository is unavailable, the
			// repository commands pass.
			if (!JaldaLinContext.IsUserLoggedIn)
			{
				if (commandName == LoginCommand)
					return true;

				if (RepositoriesCommand.Contains(commandName)
					&& JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status == ServerMonitoringStatus.RepositoryUnavailable)
					return true;

				if (RepositoriesCommand.Contains(commandName)
				   && JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status == ServerMonitoringStatus.RepositoryUnavailable)
					return true;

				return false;
			}
			else
			{
				if (JaldaLinContext.IsUserLoggedIn && commandName == LogoutCommand)
					return true;

				// With a logged-in user but no permission dictionary, everything except the public
				// commands and logout is refused.
				if (permissions == null) return false;

				// A user named "admin" in any letter case is allowed every command.
				if (JaldaLinContext.UserContext.Name.ToLower().Equals("admin")) return true;

				ResourcePermission perm;
				// For a command missing from the user's permissions: if the full permission list
				// lacks it too, it is authorized; if the full list has it, it is refused.
				if (!permissions.TryGetValue(commandName, out perm))
				{
					if (!allPremssions.TryGetValue(commandName, out perm))
						//new resource will not be in dictionary 
						//since it will be installed after this user was fetched from licenses.
						perm = new ResourcePermission
						{
							IsAuthorized = true
						};
					else
						perm = new ResourcePermission
						{
							IsAuthorized = false
						};
				}
				return perm.IsAuthorized;
			}
		}

		public virtual void ResetImage() { }
		public virtual void ResetIconDescriptionOnDemand() { }

		/// <summary>
		/// An embedded server, or one allowed through client preview, never counts as down.
		/// Otherwise the server is down when a cloud server is NotReachable or the current server
		/// has no ServerName.
		/// </summary>
		protected bool IsServerDown()
		{
			bool isIdeServerEmbedded = JaldaLinContext.Client.LicenseManager.AllowClientPreview
			                           || PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager);
			
			// A cloud server with status NotReachable counts as down, as does one with no ServerName.
			var serverDown = JaldaLinContext.IsCloudDeployment 
			                 && JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status
			                 == ServerMonitoringStatus.NotReachable;
			
			if (isIdeServerEmbedded) return false;
			
			// Through the null-conditionals, a missing server list, current server or server info
			// also makes ServerName null, so it counts as down in any deployment.
			bool isServerDown = serverDown || JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
			if (isServerDown)
			{
				(JaldaLinContext.Client.Servers as IClientApis)?.SetFasterInterval();
			}
			return isServerDown;
		}

		public bool IsClusterDbConfigured()
		{
			try
			{
				// A local transfer server that needs no repository has no cluster database, so the
				// answer is false before any database access.
				if (JaldaLinContext.Client.Servers.Current is TransferLocalServerClient transferServer
					&& !transferServer.NeedsRepository)
				{
					return false;
				}

				var databaseInfo = GetServerDbInfo();

				if (databaseInfo == null || !databaseInfo.IsValid(false))
				{
					return false;
				}

				var provider = databaseInfo.GetProvider();

				string schema = GetSchema(databaseInfo);

				// Any exception along the way, such as a failed connection, makes the method
				// return false.
				return !IsTableNull(databaseInfo, provider, schema);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private DatabaseInfo GetServerDbInfo()
		{
			return JaldaLinContext.Client.Servers.Current?.LoadServerDatabaseInfo();
		}

		/// <summary>
		/// IsClusterDbConfigured calls the private GetServerDbInfo, so overriding this method does
		/// not change that check.
		/// </summary>
		protected virtual DatabaseInfo GetDbInfo()
		{
			return JaldaLinContext.Client.Servers.Current?.LoadServerDatabaseInfo();
		}

		private string GetSchema(DatabaseInfo dbInfo)
		{
			// For SqlServer with an empty schema this gives "dbo". For any other provider, or for
			// a whitespace-only schema such as "  " (IsNullOrEmpty is false for it), the next step
			// falls back to the provider's default schema.
			string schema = string.IsNullOrEmpty(dbInfo.Schema) && dbInfo.DataProvider == DataProviderType.SqlServer ?
				"dbo"
				: dbInfo.Schema;
			schema = string.IsNullOrWhiteSpace(schema)
				? dbInfo.GetProvider().GetDefaultSchema(dbInfo)
				: schema;
			return schema;
		}

		private bool IsTableNull(DatabaseInfo dbInfo, IDbProvider provider, string schema)
		{
			// A null table schema means no ClusterSettings table was found in that schema and
			// database.
			return provider.GetTableSchema(new TableInfo("ClusterSettings", schema, dbInfo.Database), dbInfo) == null;
		}

		public virtual bool Enabled
		{
			get { return true; }
		}

		public virtual bool IsAllowed
		{
			get
			{
				// Permission is checked first, then Enabled, so a command can be hidden by
				// permissions even when its state would allow it.
				return GetAllowed() && Enabled;
			}
		}

		public bool IsPopupAllowed
		{
			get
			{
				return GetAllowed() && PopupEnabled;
			}
		}

		public virtual bool Visible
		{
			get { return true; }
		}

		public virtual bool Checked
		{
			get { return false; }
		}

		public virtual bool PopupEnabled
		{
			// Popup actions are enabled whenever a context control is set; subclasses override
			// this to add their own checks.
			get { return ContextControl != null; }
		}

		protected bool ProjectIsOpen
		{
			get
			{
				// Reading this property has a side effect: every false result also shows a
				// validation message. A project must be open, and the selected document must have
				// a file name that the project contains.
				if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null 
				    || IdeManager.Instance.SelectedDocument.FileName == null 
				    || IdeManager.Instance.ProjectController?.FileExists(IdeManager.Instance.SelectedDocument.FileName) == false)
				{
					InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject.Text);
					return false;
				}

				return true;
			}
		}
	}
}
