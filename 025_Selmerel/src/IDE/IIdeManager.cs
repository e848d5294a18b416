using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.VisualizationDashboard;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Xml;
using Selmerel.IDE.BaseWPF.Descriptors;
using FileType = Selmerel.Core.FileType;
using Selmerel.IDE.BaseWPF;

namespace Selmerel.IDE
{
    /// <summary>
    /// The meaning and range of progress are left to the event raiser.
    /// </summary>
    public delegate void UpdateProgressBarDelegate(string message, int progress);

    public delegate void HideProgressBarDelegate(string message);

    /// <summary>
    /// Implemented by long-running operations that report progress to the IDE's progress bar.
    /// </summary>
    public interface ICanUpdateProgress
    {
        event UpdateProgressBarDelegate ProgressUpdated;
        event HideProgressBarDelegate HideProgress;
    }

    /// <summary>
    /// Defines the contract for the IDE manager. This is the most commonly used base module in Selmerel.
    /// </summary>
    public interface IIdeManager
    {

        /// <summary>
        /// Keyed by command name; a duplicate key when filling this dictionary fails as with any
        /// Dictionary.
        /// </summary>
        Dictionary<string, ICommand> IdeCommands { get; }
        IdeFormInterface Form { get; set; }
        /// <summary>
        /// Gets the file monitor class that manages events on watched files.
        /// </summary>
        FileMonitor FileMonitor { get; }

        List<IIdeModule> RegisteredModules { get; }
        FileType[] RegisteredFileTypes { get; }
        /// <summary>
        /// Used when a file type does not resolve to a more specific document window type.
        /// </summary>
        Type DefaultDocumentWindowType { get; set; }
        List<ISelmerelToolBar> ToolBars { get; }
        IDocumentWindowContentControl SelectedDocument { get; }
        void SetLabelCommandTexts(ISelmerelBarCommandLinkCollection commandLinks);
        /// <summary>
        /// Keyed by the same string used by ActivateDockableWindow, HideDockableWindow and the
        /// other key-based members.
        /// </summary>
        Dictionary<string, DockableWindowProperties> DockableWindows { get; }
        DocumentTemplateList DocumentTemplates { get; }
        List<FileMruInfo> FileMruTags { get; }
        /// <summary>
        /// Lets callers check for a menu before calling GetPopupMenu.
        /// </summary>
        bool PopupMenuExists(string name);
        ISelmerelBarManager BarManager { get; set; }
        ISelmerelMenuBar MainMenu { get; }
        List<ISelmerelBarManager> CustomBarManagers { get; set; }
        IProjectController ProjectController { get; set; }
        IAiClient AiClient { get; set; }
        /// <summary>
        /// Named as an initializer but typed as the client manager itself.
        /// </summary>
        GrpcClientManager GrpcClientInitializer { get; set; }
        void RaiseDocumentWindowDefaultBarLayoutChangedEvent(XmlDocument layout, string defaultLayoutFilename);
        IOutputWindow OutputWindow { get; set; }
        /// <summary>
        /// Shows the message in the status bar; the caller writes any details to the output window itself.
        /// </summary>
        void ShowStatus(IOutputWindow outputWindow, string message);
        /// <summary>
        /// Gets a popup menu by name.
        /// </summary>
        /// <param name="name">The popup menu name.</param>
        /// <returns></returns>
        PopupMenuBase GetPopupMenu(string name);

        /// <summary>
        /// Makes a command link to a command in a shortcut manner. This method loads the command automatically
        /// from whatever module is needed.
        /// </summary>
        /// <param name="fullCommandName">The full name of the command, including the module name and any parent
        /// component names (like toolbar or popup menu names) preceeding the command name without any delimiters,
        /// (delimiters would be ignored).
        /// E.g 'MainDiagramToolBarHandFunction' where 'MainDiagramToolBar' (toolbar name) is the parent for the
        /// 'Hand Function'.
        /// 'MainDiagram' is the prefix for all wlw commands.
        /// </param>
        ISelmerelBarCommandLink MakeLink(string fullCommandName);

        /// <summary>
        /// Inserts a command to the main menu as a child of the menu specified in the path
        /// list or to the deepest child in the path list if no child is specified.
        /// Note that for this to work, the specified path (except for the last item) has to already exist in
        /// the main menu.
        /// If the specified items are already present in the menu, the menu in the target path will be reorganized
        /// so only one instance of each menu item will remain.
        /// </summary>
        /// <param name="command">The command to insert.</param>
        /// <param name="index">The index to insert. Set to -1 to insert at the end</param>
        /// <param name="beginAGroup">Set to true to begin a group before the command. False otherwise.</param>
        /// <param name="parentItemPaths">The paths (+ the new command's name) to search (e.g. "Main Menu|File|Save").
        /// Each item in the parentItemPaths array specifies one hierarchy level.
        /// In the above example the delimiter "|" that segragates each path item is for visualization purposes only.</param>
        void InsertToMainMenu(ISelmerelBarCommand command, int index = -1, bool beginAGroup = false, params string[] parentItemPaths);

        /// <summary>
        /// Finds a command link in the main menu.
        /// </summary>
        /// <param name="paths">The paths (+ the command's name) to search (e.g. "Main Menu|File|Save").
        /// Each item in the parentItemPaths array specifies one hierarchy level.
        /// In the above example the delimiter "|" that segragates each path item is for visualization purposes only.</param>
        ISelmerelBarCommandLink FindMainMenuCommandLink(params string[] paths);

        /// <summary>
        /// Gets the list of document windows together with up to date state information.
        /// </summary>
        /// <param name="openWindowsOnly">True to retrieve only the currently open windows. False to retrieve all windows.</param>
        WindowDescriptorCollection GetWindowDescriptors(bool openWindowsOnly = true);

        /// <summary>
        /// Tells whether documents of the given file type can be run.
        /// </summary>
        bool CanRun(FileType fileType);
        /// <summary>
        /// Takes a single file type despite the plural parameter name.
        /// </summary>
        bool SupportsAtl(FileType fileTypes);

        /// <summary>
        /// Lifecycle notifications raised for every document window, not for one document only.
        /// </summary>
        event EventHandler<DocumentWindowsEventArgs> DocumentCreated;
        event EventHandler<DocumentWindowsEventArgs> DocumentSaving;
        event EventHandler<DocumentWindowsEventArgs> DocumentClosed;
        event EventHandler<DocumentWindowsEventArgs> DocumentSaved;
        event EventHandler<DocumentWindowBarLayoutEventArgs> DocumentWindowDefaultBarLayoutChanged;

        /// <summary>
        /// SelectedDocumentChanging is raised before the selection moves and
        /// SelectedDocumentChanged after it.
        /// </summary>
        event EventHandler<DocumentWindowsEventArgs> SelectedDocumentChanged;

        event EventHandler<DocumentWindowsEventArgs> SelectedDocumentChanging;

        ISelmerelDockableToolBar UserToolBar { get;}
        /// <summary>
        /// With isDirectory false the path is taken to be a file.
        /// </summary>
        void OpenFolderInExplorer(string filePath, bool isDirectory=false);
        void OpenFolderInCommandPrompt(string folderPath);

        /// <summary>
        /// Lets callers check before registering a module type so it is not registered twice.
        /// </summary>
        bool IsModuleTypeRegistered(Type type);

        void AddCommand(ICommand command);

        void AddCommandToMainMenu(ISelmerelBarCommand command, int index);

        /// <summary>
        /// Initialized is raised after this completes; modules that depend on the manager should
        /// wait for it.
        /// </summary>
        void Initialize();

        event EventHandler Initialized;

        /// <summary>
        /// Detects the XmlRoot Type of xml file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Document window type of file type</returns>
        Type GetDocumentWindowTypeForFile(string filePath);

        /// <summary>
        /// Raised through RaiseTimerTickEvent, so listeners depend on whoever calls that method.
        /// </summary>
        event EventHandler<EventArgs> TimerTick;

        void RaiseTimerTickEvent();

        /// <summary>
        /// Activates a dockable window by its key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="focus">True to focus on the window after activation.</param>
        void ActivateDockableWindow(string key, bool focus = false);

        bool IsDockableWindowFocused(string key);
        bool IsDockableWindowVisible(string key);

        void HideDockableWindow(string key);

        /// <summary>
        /// With documentType null every type is returned; with saveableOnly true only documents
        /// that can be saved are included.
        /// </summary>
        IDocumentWindowContentControl[] GetDocuments(string documentType = null, bool saveableOnly = false);

        /// <summary>
        /// Gets the next document name in the sequence e.g. for DataPipeline1 gets DataPipeline2.
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        string GetNextDocumentName(IDocumentWindowContentControl window);

        /// <summary>
        /// When newInstance is given the document is built around it instead of a fresh instance.
        /// </summary>
        IDocumentWindowContentControl CreateNewFileDocument(string documentType,IPersistable newInstance=null);

        IDocumentWindowContentControl CreateNewFileDocument(string documentType, bool activate, IPersistable newInstance = null);

        /// <summary>
        /// When the file is already open, callers should use GetDocumentIfAlreadyOpen to avoid
        /// opening a second window for it.
        /// </summary>
        IDocumentWindowContentControl CreateFileDocumentAndOpen(string filePath, IFileContext context = null);

        Task<IDocumentWindowContentControl> CreateFileDocumentAndOpenAsync(string filePath, IFileContext context = null);

        IDocumentWindowContentControl GetDocumentIfAlreadyOpen(string filePath);
        /// <summary>
        /// Narrows the lookup to windows of the given type, since one path can be opened by more
        /// than one window type.
        /// </summary>
        IDocumentWindowContentControl GetDocumentIfAlreadyOpen(Type type, string filePath);
        void OpenAutoSavedDocument(AutoSaveFileInfo asfInfo, IFileContext fileContext = null);
        void OpenDashboard(VisualizationDashboardDocument document);
        void CreateNewDocument(string prefix, FileType fileType);
        IDocumentWindowContentControl CreateDocument(string documentType,bool activate=true);

        /// <summary>
        /// With prefix "DataPipeline" and "DataPipeline1" already taken, the result is
        /// "DataPipeline2".
        /// </summary>
        string GetNextDocumentName(string prefix, FileType fileType);
        /// <summary>
        /// Returns the hosted control for a key in DockableWindows; callers cast it to the control
        /// type they expect.
        /// </summary>
        object GetDockableWindowInnerControl(string key);

        void SetDockableWindowTitles();

        void RefreshEnabledDisabled(ISelmerelBarCommandLinkCollection commandLinks);

        /// <summary>
        /// Re-evaluates the links of a WinForms toolbar: a link whose command is a toolbar button
        /// takes its enabled and checked state from it.
        /// </summary>
        void RefreshEnabledDisabled(QuaneniaSoftware.UIStudio.Bar.BarCommandLinkCollection commandLinks);
        /// <summary>
        /// Forces every link in the collection to the given state, whereas RefreshEnabledDisabled
        /// re-evaluates each link.
        /// </summary>
        void SetEnabledDisabled(ISelmerelBarCommandLinkCollection commandLinks, bool enabled);
        void ResetImage(ISelmerelBarCommandLinkCollection commandLinks);

        /// <summary>
        /// Flattens nested links, so items inside submenus are included as well as top-level ones.
        /// </summary>
        List<ISelmerelBarCommandLink> GetDeepCommandLinkList(ISelmerelBarCommandLinkCollection commandLinks);

        /// <summary>
        /// Returns the combined result of saving every open document.
        /// </summary>
        bool SaveAllOpenDocuments();

        /// <summary>
        /// Setting Cancel on args stops the main window from closing, for example when a save is
        /// declined.
        /// </summary>
        void FormClosingHandler(CancelEventArgs args);
        event EventHandler<CancelEventArgs> FormClosing;

        Task RefreshGitBrowser(string dockWindowKey);

        void CloseSelectedDocument(TabbedMdiWindowCloseReason reason);

        /// <summary>
        /// Check this before calling the other FocusToolWindow members.
        /// </summary>
        bool FocusToolWindowIsValid();

        void FocusToolWindowChangeState(ToolWindowState state);

        bool FocusToolWindowIsState(ToolWindowState state);

        bool ToolWindowsContains(string key);

        /// <summary>
        /// The meaning of the flag is not named by the signature.
        /// </summary>
        void CloseAllActiveDocuments(bool v);

        void CloseAllButSelectedActiveDocuments();

        void HideFocusedToolWindow();

        void AutoHideAll();

        /// <summary>
        /// Takes the context and API name, and returns the document window's answer as a string.
        /// </summary>
        string DocumentWindowContextHandler(CpContextJson cpContextJson);
        ISelmerelDockableToolBar NotificationsToolBar { get; }
        ISelmerelDockableToolBar UpdatesToolBar { get; }

        /// <summary>
        /// DockManagerDocumentWindows covers every window the dock manager holds; ActiveDocuments
        /// only those currently active.
        /// </summary>
        List<IDocumentWindowContentControl> DockManagerDocumentWindows{ get; }
        List<IDocumentWindowContentControl> ActiveDocuments { get; }

        /// <summary>
        /// These flags are evaluated against SelectedDocument and drive whether the matching edit
        /// commands are enabled.
        /// </summary>
        bool ShouldOpenFileByEnabledInSelectedDocument { get; }
        bool ShouldCopyInSelectedDocument { get; }
        bool ShouldCutInSelectedDocument { get; }
        bool ShouldPasteInSelectedDocument { get; }
    }


    /// <summary>
    /// This is the base interface for all modules that extend the base functionality of Selmerel (like Upload or
    /// Reconcile for example).
    /// </summary>
    public interface IIdeModule
    {
        string Name { get; }
        /// <summary>
        /// Everything a module contributes is merged into the manager's lists when the module is
        /// registered.
        /// </summary>
        ModuleCommandList Commands { get; }
        List<DockableWindowProperties> DockableWindows { get; }
        List<ISelmerelDockableToolBar> Toolbars { get; }
        List<ISelmerelPopupMenu> PopupMenus { get; }
        List<DocumentWindowProperties> DocumentWindowTypes { get; }
        DocumentTemplateList DocumentTemplates { get; }
        List<string> BarManagerModes { get; }
        List<FileMruInfo> FileMruTags { get; }
        /// <summary>
        /// Set by the host after the module's license has been checked.
        /// </summary>
        bool LicenseVerified { get; set; }
        /// <summary>
        /// Called once the module is registered, before its windows and commands are used.
        /// </summary>
        void Init();
    }


    /// <summary>
    /// Implemented by query windows so the host can bind a database and its connection.
    /// </summary>
    public interface IQueryEditorWindow
    {
        DatabaseInfo DbInfo { get; set; }
        IDbConnection Connection { get; set; }
    }

    /// <summary>
    /// The forms interface for the IDE manager.
    /// </summary>
    public interface IdeFormInterface
    {
        /// <summary>
        /// Switching between Standard and FullScreen is done through this property.
        /// </summary>
        ScreenMode ScreenMode { get; set; }
        void Close();
        void ResetLayout();
        void SetDefaultLayout();
        Size Size { get; set; }
        void ShowActivityIndicator();
        void ShowProgressBar();
        bool Focus();
    }

    /// <summary>
    /// Provides the ability to auto-fit all items in a module.
    /// </summary>
    public interface ISupportsAutoFitAll
    {
        /// <summary>
        /// Tells the module to auto fit all items.
        /// </summary>
        void AutoFitAll();
    }

    /// <summary>
    /// Defines the contract for a module that supports flow type toolbox
    /// </summary>
    public interface ISupportsFlowToolbox
    {
        /// <summary>
        /// Determines whether the module supports flow type toolbox
        /// </summary>
        bool SupportsToolbox { get; }
    }

}
