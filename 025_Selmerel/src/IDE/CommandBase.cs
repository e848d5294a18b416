/*
 * Base for IDE commands: it holds a command's display data, runs the command on a synchronous or
 * asynchronous path, and decides whether the current user may run it. RunCommand and
 * RunPopupCommand hand off to the async path when IsAsync is set. Apart from the synchronous popup
 * path, each run records usage, checks a condition, raises a CommandExecutingEvent, calls Perform
 * or PerformAsync, then raises a CommandExecutedEvent built from the first event. Subclasses
 * override Perform, PerformAsync, Enabled and PopupEnabled and use the protected helpers for
 * dialogs, confirmations and server checks. IsAllowed and IsPopupAllowed combine GetAllowed with
 * the enabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Events.CommandEvents;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.IDE
{
    public abstract partial class CommandBase : DisposableBase, INamed, ICommand
    {
        /// <summary>
        /// Backing field for ContextControl; assign through the property so sub-commands receive
        /// the same value.
        /// </summary>
        object _ContextControl;
        LocalizableCommand _descriptor;
        /// <summary>
        /// GetAllowed matches these against the runtime class name, and a match allows the command
        /// before any login or permission check.
        /// </summary>
        readonly string[] PublicAccessCommands =
        {
            "ServerCommandUserLogin",
            "ServerCommandUserFirstTimeLogin",
            "ServerCommandUserLogout",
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
            "GitBookChatBotOpenCommand",
            "StartupPageCommand"
        };

        /// <summary>
        /// GetAllowed consults this list only when no user is logged in.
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
            "ServerCommandChangeMultiTenantDatabase",
            "MultitenantLandlordServerCommandBuildMultiTenantRepository",
            "MultitenantLandlordServerCommandManageTenants",
            "MultitenantLandlordServerCommandAddTenant",
            "MultitenantLandlordServerCommandDeleteTenant",
            "MultitenantLandlordServerCommandRefresh",
            "MultitenantLandlordServerCommandActivateTenantBase",
            "MultitenantLandlordServerCommandDeactivateTenantBase",
            "MultitenantLandlordServerCommandAddTestTenants",
            "ServerCommandBuildMultiTenantRepository",
            "ServerCommandChangeMultiTenantDatabase",
            "ServerExplorerCommandChangeRepositoryDatabase",
            "ServerExplorerCommandChangeRepositoryDatabase"
        };
        /// <summary>
        /// Both constants are matched against the runtime class name in GetAllowed.
        /// </summary>
        private const string LoginCommand = "ServerCommandUserLogin";
        private const string LogoutCommand = "ServerCommandUserLogout";

        /// <summary>
        /// These lists are created once per command and filled by callers or subclasses; the
        /// getters never replace them.
        /// </summary>
        public List<AKeys> ShortcutKeys { get; } = new List<AKeys>();
        public List<ICommand> SubCommands { get; } = new List<ICommand>();
        public List<string> DocumentWindowTypes { get; } = new List<string>();

        protected CommandBase()
        {
            // Name defaults to the concrete subclass's type name, so FullName becomes
            // Category.ClassName unless Name is reassigned.
            Name = GetType().Name;
        }

        protected IdeFormInterface Form
        {
            // Read from the singleton on every access rather than cached.
            get { return IdeManager.Instance.Form; }
        }

        public object ContextControl
        {
            get => _ContextControl;
            set
            {
                _ContextControl = value;

                // The propagation recurses because each sub-command's own setter runs, so a whole
                // tree of CommandBase instances gets the context; other ICommand implementations
                // are skipped.
                foreach (var subCommand in SubCommands.OfType<CommandBase>())
                {
                    subCommand.ContextControl = value;
                }
            }
        }

        /// <summary>
        /// Both server properties read the current server on each access, so they follow server
        /// switches.
        /// </summary>
        protected ITransferServerProxyAsync ServerAsync => (JaldaLinContext.Client.Servers.CurrentAsync);

        protected ITransferServerProxy Server => (JaldaLinContext.Client.Servers.Current);

        public LocalizableCommand Descriptor
        {
            get => _descriptor;
            set
            {
                // A null descriptor is ignored, keeping the previous descriptor and texts.
                if (value == null)
                    return;

                _descriptor = value;

                // The texts are taken once at assignment; later edits to the descriptor's texts
                // show up only after it is assigned again.
                MenuItemText = value.MenuItemText;
                TooltipText = value.TooltipText;
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// The default does nothing; the synchronous paths call it directly.
        /// </summary>
        protected virtual void Perform()
        {
        }

        protected virtual async Task PerformAsync()
        {
            // Wrapping Perform lets a subclass that overrides only Perform still run on the async
            // path.
            await AsyncHelpers.Start(new System.Action(Perform));
        }

        protected bool IsConfirmed(IdeFormInterface owner, string message)
        {
            return InfoBoxInvoker.ShowYesNo(owner, message);
        }

        protected void NotYetImplemented()
        {
            InfoBoxWPF.Show(Localizable.Messages.ThisFeatureIsNotYetImplemented.Text);
        }

        /// <summary>
        /// The single-type overloads wrap the type in an array; only the plural read form enables
        /// multi-select.
        /// </summary>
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

        protected string GetFileToWrite(string description, FileType fileType, string tagForNextTimeDefault,
            string filePath = null)
        {
            return GetFileToWrite(description, new[] { fileType }, tagForNextTimeDefault, filePath);
        }

        protected string GetFileToWrite(string description, FileType[] fileTypes, string tagForNextTimeDefault,
            string filePath = null)
        {
            return GetFile(description, fileTypes, FileUsage.Write, tagForNextTimeDefault, filePath);
        }

        private string GetFile(string description, FileType[] fileTypes, FileUsage usage, string tagForNextTimeDefault,
            string filePath = null)
        {
            // GetFiles returns null on cancel; the pattern treats null and an empty array alike,
            // so a cancelled single-file pick yields string.Empty rather than null.
            var files = GetFiles(description, fileTypes, usage, tagForNextTimeDefault, false, filePath);
            return files is
            {
                Length: > 0
            }
                ? files[0]
                : string.Empty;
        }

        protected string GetDirectory(string description, string defaultPath = null)
        {
            // The description doubles as the initial directory when non-empty; otherwise the
            // folder last saved under the fixed tag is used.
            var fileDialog = new FileSelectionDialogWPF(new[] { FileType.Directory }, FileUsage.Read,
                defaultPath ?? string.Empty, true)
            {
                MultiSelect = false,
                InitialDirectory = string.IsNullOrEmpty(description)
                    ? DefaultManager.GetDefault("_FileOpenDefaltTag")
                    : description,
                CombinedFilterDescription = description
            };
            var result = fileDialog.Show();

            // Cancel returns null here, unlike GetFile, which returns an empty string.
            if (result is not MessageBoxResult.OK)
                return null;

            // The chosen folder path itself becomes the next default for this dialog.
            if (!string.IsNullOrEmpty(fileDialog.FilePath))
                DefaultManager.SetDefault("_FileOpenDefaltTag", fileDialog.FilePath);

            return fileDialog.FilePath;
        }

        private string[] GetFiles(string description, FileType[] fileTypes, FileUsage usage, string tagForNextTimeDefault,
            bool multiSelect, string filePath = null)
        {
            // filePath is passed to the dialog as its starting path, and InitialDirectory comes
            // from the caller's tag.
            var fileDialog = new FileSelectionDialogWPF(fileTypes, usage, filePath ?? string.Empty, false)
            {
                MultiSelect = multiSelect,
                InitialDirectory = DefaultManager.GetDefault(tagForNextTimeDefault),
                AddCombinedFilter = true,
                CombinedFilterDescription = description
            };

            var result = fileDialog.Show();

            if (result != MessageBoxResult.OK)
                return null;

            // The directory is stored under the caller's tag, so the next dialog with the same tag
            // opens there.
            if (!string.IsNullOrEmpty(fileDialog.DirectoryPath))
                DefaultManager.SetDefault(tagForNextTimeDefault, fileDialog.DirectoryPath);

            // In single mode FilePaths is replaced with a one-element array, so callers can always
            // read index 0.
            if (!multiSelect)
                fileDialog.FilePaths = new[] { fileDialog.FilePath };

            return fileDialog.FilePaths;
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing through the setter also clears every CommandBase sub-command, and the
            // default PopupEnabled then reports false.
            if (disposing)
                ContextControl = null;
        }

        public string CheckGroupName { get; set; }
        public bool IsCheckable { get; protected set; }
        public string Category { get; protected set; }
        /// <summary>
        /// Example: Category "Edit" and Name "Undo" give "Edit.Undo"; a null Category gives
        /// ".Undo", since string concatenation treats null as empty.
        /// </summary>
        public string FullName => Category + "." + Name;

        public string TooltipText
        {
            get
            {
                // Falls back to the menu text when no tooltip was set, so a descriptor with only
                // menu text still yields a tooltip.
                return string.IsNullOrEmpty(_ToolTipText) ? MenuItemText : _ToolTipText;
            }

            protected set
            {
                _ToolTipText = value;
            }
        }
        public string Description { get; protected set; }

        string _ToolTipText;

        object _MenuImage;
        public object MenuImage
        {
            get => _MenuImage;
            set
            {
                // Null is ignored and keeps the previous image; any other value must be an
                // ImageSource, or the cast throws. The menu size is 16 by 16.
                if (value != null)
                    _MenuImage = IconManager.ResizeImage((ImageSource)value, 16, 16);
            }
        }

        object _ToolbarImage;

        public object ToolbarImage
        {
            get => _ToolbarImage;
            set
            {
                // Same rule as MenuImage, at the toolbar size of 20 by 20.
                if (value != null)
                    _ToolbarImage = IconManager.ResizeImage((ImageSource)value, 20, 20);
            }
        }

        public string MenuItemText { get; private set; }

        public void RunPopupCommand()
        {
            if (IsAsync)
            {
                // The async run is started without awaiting, so this method returns before the
                // command finishes; usage is recorded on the async path.
                AsyncHelpers.Start(RunPopupCommandAsync);
                return;
            }

            // Usage is counted before the check, so attempts blocked by a missing context or a
            // disabled popup are counted too.
            UsageTracker.UpdateCommandUsage(FullName);
            if (ContextControl == null || !PopupEnabled)
                return;

            // This synchronous popup path raises neither the executing event nor the executed
            // event.
            Perform();
        }

        public async Task RunCommandAsync()
        {
            // The condition is passed as a delegate, so Enabled is read inside the try block after
            // usage is recorded.
            await RunCommandAsync(() => Enabled);
        }

        public async Task RunPopupCommandAsync()
        {
            await RunCommandAsync(() => ContextControl != null && PopupEnabled);
        }

        /// <summary>
        /// Shared by both async entry points; only the run condition differs between them.
        /// </summary>
        private async Task RunCommandAsync(Func<bool> condition)
        {
            UsageTracker.UpdateCommandUsage(FullName);
            try
            {
                if (condition() == false)
                    return;
                var commandEvent = new CommandExecutingEvent(this) { EventSource = Selmerel.Events.EventSource.Client, SourceObjectName = "IdeManager", UserName = JaldaLinContext.UserContext.Name };
                JaldaLinContext.EventManager.RaiseEvent(commandEvent);

                // The executed event is raised only when PerformAsync completes; on an exception
                // the error is shown and that event is skipped.
                await PerformAsync();

                RaiseAfterCommandExecuted(commandEvent);
            }
            catch (Exception e)
            {
                // The exception is shown and not rethrown, so an awaiting caller always sees the
                // task complete normally.
                InfoBoxWPF.ShowError(e);
            }
        }

        public bool IsAsync { get; protected set; }

        public void RunCommand()
        {
            if (IsAsync)
            {
                // Started without awaiting, so RunCommand returns at once for async commands.
                AsyncHelpers.Start(RunCommandAsync);
                return;
            }

            UsageTracker.UpdateCommandUsage(FullName);
            if (!Enabled)
                return;

            var commandEvent = new CommandExecutingEvent(this){ EventSource = Selmerel.Events.EventSource.Client, SourceObjectName = "IdeManager", UserName = JaldaLinContext.UserContext.Name };
            JaldaLinContext.EventManager.RaiseEvent(commandEvent);
            // There is no try block on this path, so an exception from Perform reaches the caller
            // and the executed event is not raised.
            Perform();

            RaiseAfterCommandExecuted(commandEvent);
        }

        private static void RaiseAfterCommandExecuted(CommandExecutingEvent commandEvent)
        {
            // The executed event wraps the executing event, letting listeners pair the two.
            var commandExecuted = new CommandExecutedEvent(commandEvent);
            JaldaLinContext.EventManager.RaiseEvent(commandExecuted);
        }

        /// <summary>
        /// Permission check, in order: server product allows everything; then public commands;
        /// then, when logged out, only login or repository commands while the current server
        /// reports RepositoryUnavailable; then logout; then null permissions deny; then the "admin" user name;
        /// then the per-command table.
        /// </summary>
        bool GetAllowed()
        {
            if (JaldaLinContext.ProductType == ProductType.MonolithServer)
                return true;

            var commands = JaldaLinContext.UserAccess.CommandPermissions;

            var allCommands = JaldaLinContext.UserAccess.AllCommandPermissions;

            var commandName = GetType().Name;

            // The runtime type name is used, not the settable Name property.
            if (PublicAccessCommands.Contains(commandName))
                return true;

            if (!JaldaLinContext.IsUserLoggedIn)
            {
                // Repository commands are let through without a login only while the current
                // server reports RepositoryUnavailable. Any null in the server chain makes the comparison
                // false and denies the command.
                if ((commandName == LoginCommand || (RepositoriesCommand.Contains(commandName) && JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status == ServerMonitoringStatus.RepositoryUnavailable)))
                {
                    return true;
                }
                return false;
            }

            if (commandName == LogoutCommand)
                return true;

            if (commands == null)
                return false;

            // The comparison ignores case, so "Admin" matches. Because it comes after the
            // null-table check, an admin user with no permission table is still denied.
            if (JaldaLinContext.UserContext.Name.ToLower().Equals("admin"))
                return true;

            // Example: an entry in the user's table decides by its IsAuthorized value. A name
            // absent there but present in the full table is denied. A name found in neither table
            // is allowed.
            var permission = commands.TryGetValue(commandName, out ResourcePermission resourcePermission)
                ? resourcePermission
                : allCommands.TryGetValue(commandName, out _)
                    ? new ResourcePermission() { IsAuthorized = false }
                    : new ResourcePermission() { IsAuthorized = true };

            return permission.IsAuthorized;
        }

        public virtual void ResetImage()
        {
        }

        public virtual void ResetIconDescriptionOnDemand()
        {
        }

        protected bool IsServerDown()
        {
            // Reports down when there is no current server, no server info, or a null server name.
            return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
        }

        public bool IsClusterDbConfigured()
        {
            try
            {
                // A local server that needs no repository is treated as having no cluster
                // database, without any database call.
                if (JaldaLinContext.Client.Servers.Current is TransferLocalServerClient
                    { NeedsRepository: false })
                {
                    return false;
                }

                var dbInfo = GetDbInfo();
                if (dbInfo == null || !dbInfo.IsValid())
                    return false;

                var provider = dbInfo.GetProvider();
                var schema = GetSchema(dbInfo);

                // True only when the ClusterSettings table is found. Any exception, such as an
                // unreachable database, makes the method return false.
                return !IsTableNull(dbInfo, provider, schema);
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected virtual DatabaseInfo GetDbInfo()
        {
            // Virtual so subclasses can supply the database info; the result is null when there is
            // no current server.
            return JaldaLinContext.Client.Servers.Current?.LoadServerDatabaseInfo();
        }

        private string GetSchema(DatabaseInfo dbInfo)
        {
            // Example: SqlServer with an empty schema becomes "dbo", while another provider with
            // an empty or whitespace schema falls through to its default schema.
            var schema = string.IsNullOrEmpty(dbInfo.Schema) && dbInfo.DataProvider == DataProviderType.SqlServer
                ? "dbo"
                : dbInfo.Schema;
            schema = string.IsNullOrWhiteSpace(schema) ? dbInfo.GetProvider().GetDefaultSchema(dbInfo) : schema;

            return schema;
        }

        private bool IsTableNull(DatabaseInfo dbInfo, IDbProvider provider, string schema)
        {
            // A null table schema is taken to mean that the table does not exist in that schema
            // and database.
            return provider.GetTableSchema(new TableInfo("ClusterSettings", schema, dbInfo.Database), dbInfo) is null;
        }

        public virtual bool Enabled => true;
        /// <summary>
        /// GetAllowed runs again on every read, so the result follows login and permission changes.
        /// </summary>
        public bool IsAllowed => GetAllowed() && Enabled;
        public bool IsPopupAllowed => GetAllowed() && PopupEnabled;
        public virtual bool Visible => true;
        public virtual bool Checked => false;
        /// <summary>
        /// By default a popup run needs only a context control.
        /// </summary>
        public virtual bool PopupEnabled => ContextControl != null;

        protected bool ProjectIsOpen
        {
            get
            {
                // The third test uses != false so that a null from the null-conditional chain
                // counts as passing; only an explicit false from FileExists fails it.
                var result = IdeManager.Instance.ProjectController?.CurrentProjectPath != null &&
                             IdeManager.Instance.SelectedDocument?.FileName != null &&
                             IdeManager.Instance.ProjectController?.FileExists(IdeManager
                                 .Instance.SelectedDocument.FileName) != false;

                if (result)
                {
                    return true;
                }

                // Reading this property shows a validation message whenever it is false, so
                // reading it twice on failure shows the message twice.
                InfoBoxWPF.ShowValidation(
                    Localizable.Messages.AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject
                        .Text);

                return false;
            }
        }
    }
}
