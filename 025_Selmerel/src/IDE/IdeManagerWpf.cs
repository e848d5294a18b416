/*
 * Coordinates the WPF IDE shell: it merges the dockable windows, document window types, templates,
 * toolbars, popup menus, bar modes and MRU tags of the registered modules into its own lookups,
 * builds the View menu, and opens tool windows marked for start-up. Document windows live in
 * holders on the dock site. The site's open, closing, closed and primary-document events become
 * this manager's document events and its selected-document state. File paths map to a window type
 * by extension or, failing that, by root XML element, and documents already open are reused.
 * DockManager and BarManager must be set before Initialize, because setup and window creation use
 * both.
 */
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows;
using System.Xml;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.DataTransfer;
using Selmerel.IDE.BaseWPF;
using Selmerel.IDE.BaseWPF.Descriptors;
using Selmerel.IDE.ExtensionMethods;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.ToolBarCommands;
using Selmerel.VisualizationDashboard;
using Selmerel.WindowsControls;
using Rect = System.Windows.Rect;

namespace Selmerel.IDE;

/// <summary>
/// Defines the main interface for interaction with the Base Module.
/// </summary>
/// <remarks>
/// Interaction with the IDE is achieved through this class. The IDE's state,
/// document windows, dockable windows, etc are all maintained by this class.
/// The IDE manager also raises or provides additional notifications besides
/// the events it defines.
/// </remarks>
public class IdeManagerWpf : IIdeManager
{

    /// <summary>
    /// Passed as the sender when FormClosing is raised.
    /// </summary>
    public IdeFormInterface Form
    {
        get;
        set;
    }
    public IAiClient AiClient { get; set; }
    public GrpcClientManager GrpcClientInitializer { get; set; }

    /// <summary>
    /// Backing field for SelectedDocument. Only the primary-document handler replaces it, and only
    /// after the previous document has been told it was deselected.
    /// </summary>
    IDocumentWindowContentControl _CurrentDocument;
    /// <summary>
    /// Per-file-type counter for untitled document names. AddDocumentTypes seeds each window type's
    /// first file type with 0 and GetNextDocumentName increments it before use, so numbering starts
    /// at 1.
    /// </summary>
    private readonly Dictionary<FileType, int> _NextDocWindow = new Dictionary<FileType, int>();
    IProjectController _projectController;
    private WPFBarManager _BarManager;
    /// <summary>
    /// The constructor replaces the initializer's instance through SetFileMonitor, so after
    /// construction the visible monitor is the one that has the FilesChanged handler attached.
    /// </summary>
    public FileMonitor FileMonitor
    {
        get;
        private set;
    } = new FileMonitor();
    /// <summary>
    /// The constructor seeds this with the base module. Other modules take part in setup only if
    /// they are added before Initialize runs Setup, because every Add… step reads this list once.
    /// </summary>
    public List<IIdeModule> RegisteredModules { get; } = new List<IIdeModule>();
    public DockableWindowList DockableWindowUserState = new DockableWindowList();
    /// <summary>
    /// Union, without duplicates, of the associated file types of every document window type
    /// accepted by AddDocumentTypes.
    /// </summary>
    public FileType[] RegisteredFileTypes { get; private set; } = Array.Empty<FileType>();
    public List<ISelmerelToolBar> ToolBars { get; } = new List<ISelmerelToolBar>();
    /// <summary>
    /// Keyed by each properties object's Key. The same string is the tool window key inside the
    /// dock site, which is how the activate, hide, focus and visibility methods find windows.
    /// AddDockableWindows throws if two modules register the same key.
    /// </summary>
    public Dictionary<string, DockableWindowProperties> DockableWindows { get; } =
        new Dictionary<string, DockableWindowProperties>();
    /// <summary>
    /// Keyed by the window type's simple class name. That name is also the documentType string that
    /// CreateDocument and GetDocuments take, and the first module to register a name keeps it.
    /// </summary>
    private Dictionary<string, DocumentWindowProperties> DocumentWindows { get; } =
        new Dictionary<string, DocumentWindowProperties>();
    public DocumentTemplateList DocumentTemplates { get; } = new DocumentTemplateList();
    public List<FileMruInfo> FileMruTags { get; } = new List<FileMruInfo>();
    /// <summary>
    /// Set after the Initialized event has been raised. Until then RaiseTimerTickEvent returns at
    /// once, so no refresh runs against a menu that hasn't been built.
    /// </summary>
    bool IsInitialized;

    /// <summary>
    /// Guard for the first-chance exception handler: while it is true the handler returns without
    /// doing anything.
    /// </summary>
    private bool IsRecordingException = true;

    public List<ISelmerelBarManager> CustomBarManagers { get; set; } = new List<ISelmerelBarManager>();

    /// <summary>
    /// Only the base module, the file-change prompt and the exception listener are set up here. The
    /// dock site, bar manager and the rest of setup arrive later through the property setters and
    /// Initialize.
    /// </summary>
    public IdeManagerWpf()
    {
        CustomToolTipSetter.SetCustomToolTips();

        RegisteredModules.Add(new IdeModuleBase());

        SetFileMonitor();
        FirstChanceExceptionListener.FirstChanceException += FirstChanceExceptionListener_FirstChanceException;
    }

    public Type DefaultDocumentWindowType
    {
        get;
        set;
    }

    /// <summary>
    /// Finds the toolbar by its display text inside the module named BaseModule. It is null when
    /// either the module or the toolbar is absent.
    /// </summary>
    public ISelmerelDockableToolBar UserToolBar => RegisteredModules.FirstOrDefault(regModule => regModule.Name == "BaseModule")
       ?.Toolbars.Find(
       toolBar => toolBar.Text == "User");

    public ISelmerelDockableToolBar MainToolbar => RegisteredModules.FirstOrDefault(regModule => regModule.Name == "BaseModule")
        ?.Toolbars.Find(toolBar => toolBar.Text == "Transfer SelmerelToolBar");

    QuaneniaSoftware.Windows.Controls.Docking.DockSite _dockManager = null;

    /// <summary>
    /// Assigning a site wires its events through SetDockManager. Each assignment subscribes the
    /// handlers again, so assigning the same site twice raises every document event twice, and
    /// assigning null throws inside SetDockManager.
    /// </summary>
    public QuaneniaSoftware.Windows.Controls.Docking.DockSite DockManager
    {
        get
        {
            return _dockManager;
        }
        set
        {
            _dockManager = value;
            SetDockManager();
        }
    }

    /// <summary>
    /// Throws a CPException naming the menu when the bar manager has no popup menu with that name.
    /// </summary>
    public PopupMenuBase GetPopupMenu(string name)
    {
        PopupMenuBase menu = (PopupMenuBase)_BarManager.PopupMenus[name];

        if (menu == null)
        {
            throw new CPException(string.Format(Messages.PopupMenuP0NotDefined.Text, name));
        }

        return menu;
    }

    public IDocumentWindowContentControl SelectedDocument
    {
        get
        {
            return _CurrentDocument;
        }
        private set
        {
            _CurrentDocument = value;
        }
    }

    public ISelmerelDockableToolBar NotificationsToolBar => RegisteredModules.FirstOrDefault(regModule => regModule.Name ==
                                                                                              "BaseModule")?.Toolbars.Find(toolBar => toolBar.Text == "Notifications");
    public ISelmerelDockableToolBar UpdatesToolBar => RegisteredModules.FirstOrDefault(regModule => regModule.Name ==
                                                                            "BaseModule")?.Toolbars.Find(toolBar => toolBar.Text == "User");

    /// <summary>
    /// An index of -1 means append after the current CommandManager.CommandLinks. With no parent
    /// path the command goes on the top-level menu at index, and beginAGroup is not used. Otherwise
    /// FindMainMenuCommandLink resolves the path and the command is added under that composite with
    /// beginAGroup, and index is not used. The path must resolve, because a null parent fails at
    /// the cast.
    /// </summary>
    public void InsertToMainMenu(ISelmerelBarCommand command, int index = -1,
        bool beginAGroup = false, params string[] parentItemPaths)
    {
        index = index == -1 ? CommandManager.CommandLinks.Count : index;
        if (parentItemPaths.Length == 0)
        {
            _BarManager.AddMenuItem(command, null, index);
        }
        else
        {
            var parent = FindMainMenuCommandLink(parentItemPaths);
            ((ISelmerelCompositeCommand)parent.CommandCore).CommandLinks.Add(command, beginAGroup);
        }
    }

    /// <summary>
    /// Walks the menu by link names. For example, ("Main.View", "View.DockableWindows") first
    /// resolves the top-level View link and then its child. The method returns null as soon as a
    /// segment is missing. paths needs at least one element, and every link except the last must
    /// wrap a composite command, or the cast throws.
    /// </summary>
    public ISelmerelBarCommandLink FindMainMenuCommandLink(params string[] paths)
    {
        if (BarManager.MenuBar.CommandLinks.Contains(paths[0]) == false)
        {
            return null;
        }

        var currentParent = BarManager.MenuBar.CommandLinks[paths[0]];

        for (int i = 1; i < paths.Length; i++)
        {
            var parent = (ISelmerelCompositeCommand)currentParent.CommandCore;

            if (parent.CommandLinks.Contains(paths[i]) == false)
            {
                return null;
            }

            currentParent = parent.CommandLinks[paths[i]];
        }

        return currentParent;
    }

    /// <summary>
    /// The value is also pushed into the shared client context, so code that reaches the controller
    /// through that context gets the same instance.
    /// </summary>
    public IProjectController ProjectController
    {
        get
        {
            return _projectController;
        }
        set
        {
            _projectController = value;
            JaldaLinContext.Client.ProjectController = value;
        }
    }

    public IOutputWindow OutputWindow
    {
        get; set;
    }

    public void ShowStatus(IOutputWindow outputWindow, string message)
    {
        ProgressBarController.GetInstance().HideProgressBar(message);
    }

    public List<IDocumentWindowContentControl> ActiveDocuments
    {
        get
        {
            return [];
        }
    }
    /// <summary>
    /// Unwraps each dock-site document window to its content control. A document window that isn't
    /// a DocumentWindowHolder would make the property access throw.
    /// </summary>
    public List<IDocumentWindowContentControl> DockManagerDocumentWindows
    {
        get
        {
            return DockManager.DocumentWindows.Select(document => (document as WPF.DocumentWindowHolder).ContentControl)
                              .ToList();
        }
    }
    /// <summary>
    /// The flag is raised before the message is formatted and written, so an exception thrown while
    /// logging arrives here with the flag set and returns instead of recursing. Logging happens
    /// only when the QA, debug or instrumentation switch is on, and the flag is lowered again on
    /// both exits.
    /// </summary>
    private void FirstChanceExceptionListener_FirstChanceException(object sender, UnhandledErrorEventArgs e)
    {
        if (IsRecordingException)
        {
            return;
        }
        IsRecordingException = true;
        if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
        {
            IsRecordingException = false;
            return;
        }
        string msg = e.ErrorInfo.GetDetailDeep();
        OutputWindow?.Add("Exceptions", msg, TraceSeverity.Low);
        IsRecordingException = false;
    }

    /// <summary>
    /// Reads the CanRun flag from the template registered for this file type; SupportsAtl below
    /// does the same for CanRunAtl.
    /// </summary>
    public bool CanRun(FileType fileType)
    {
        return DocumentTemplates[fileType].TemplateFlags.HasFlag(DocumentTemplateFlags.CanRun);
    }

    public bool SupportsAtl(FileType fileTypes)
    {
        return DocumentTemplates[fileTypes].TemplateFlags.HasFlag(DocumentTemplateFlags.CanRunAtl);
    }
    #region FileMonitor

    void SetFileMonitor()
    {
        FileMonitor = new FileMonitor();
        FileMonitor.FilesChanged += _FileMonitor_FilesChanged;
    }

    /// <summary>
    /// The event may arrive on any thread. The paths are copied into a StringCollection and, when
    /// the current thread isn't the UI dispatcher's, the prompt is marshalled with a blocking
    /// Invoke so the message box always opens on the UI thread.
    /// </summary>
    void _FileMonitor_FilesChanged(object sender, FileMonitorEventArgs e)
    {
        var stringCollection = new System.Collections.Specialized.StringCollection();
        stringCollection.AddRange(e.FilePaths);

        if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new ReloadFilesDelegate(PerformOnFilesChanged),
                                                                 stringCollection);
            return;
        }

        PerformOnFilesChanged(stringCollection);
    }

    /// <summary>
    /// Lists each changed path under a heading and asks Yes/No/Cancel, with Cancel as the default.
    /// Only Yes, or OK, reloads, so both No and Cancel leave the open documents untouched.
    /// </summary>
    private void PerformOnFilesChanged(System.Collections.Specialized.StringCollection filePaths)
    {
        if (filePaths == null || filePaths.Count < 1)
        {
            return;
        }

        System.Text.StringBuilder buildString = new StringBuilder();
        buildString.AppendLine(
            Strings.TheFollowingFilesHaveChangedOutsideOfTheEditor_Reload);
        foreach (var path in filePaths)
        {
            buildString.AppendLine(path);
        }

        var result = InfoBoxWPF.ShowYesNoWithCancel(buildString.ToString(), MessageBoxResult.Cancel);

        if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
        {
            ReloadFiles(filePaths);
        }
    }

    private void ReloadFiles(System.Collections.Specialized.StringCollection filePathCollection)
    {
        // A cloud deployment reads through the resource catalog context; otherwise
        // ProjectController must already be set, because its project context is used.
        IFileContext fileContext = !JaldaLinContext.IsCloudDeployment ? ProjectController.GetProjectContext() : JaldaLinContext.Client.ResourceCatalogContext;


        // Only file documents whose FilePath equals a changed path are reopened.
        // StringCollection.Contains compares with string equality, so a path that differs only in
        // letter case is not matched.
        foreach (var document in DockManager.DocumentWindows)
        {
            var fileDocument = (document as WPF.DocumentWindowHolder).ContentControl as DocumentWindowFileWPF;
            if (fileDocument != null && filePathCollection.Contains(fileDocument.FilePath) == true)
            {
                fileDocument.Open(fileDocument.FilePath, fileContext);
            }
        }
    }
    #endregion

    #region DocumentManager
    /// <summary>
    /// Subscribes the handlers that keep SelectedDocument and the document events in step with the
    /// dock site. On Mac, floating windows are hosted inside the main window, so the application's
    /// MainWindow must exist before the dock site is assigned.
    /// </summary>
    private void SetDockManager()
    {
        _dockManager.IsFloatingWindowSnapToScreenEnabled = true;
        _dockManager.FloatingWindowSnapToScreenThreshold = 1000;

        _dockManager.PrimaryDocumentChanged += DockManagerPrimaryDocumentChanged;
        _dockManager.WindowsOpened += DockManagerWindowsOpened;
        _dockManager.WindowsClosed += DockManagerWindowsClosed;
        _dockManager.WindowsClosing += DockManagerWindowsClosing;

        _dockManager.MenuOpening += DockManagerMenuOpening;

        _dockManager.UseHostedPopups = false;
        _dockManager.AreNewTabsInsertedBeforeExistingTabs = false;

        if (JaldaLinContext.IsMac)
        {
            _dockManager.UseHostedFloatingWindows = true;
            _dockManager.HostedFloatingWindowContainer = System.Windows.Application.Current.MainWindow!;
        }
    }

    /// <summary>
    /// The order matters. Changing is raised while the old document is still current. The old
    /// document is deselected and cleared before the new one becomes SelectedDocument and is
    /// selected. Changed comes last and carries the new document, which is null when the new
    /// primary window isn't an IDocumentWindow. Any exception is shown to the user rather than
    /// escaping into the dock site.
    /// </summary>
    private void DockManagerPrimaryDocumentChanged(object sender,
        QuaneniaSoftware.Windows.Controls.Docking.DockingWindowEventArgs e)
    {
        try
        {
            RaiseSelectedDocumentChangingEvent(_CurrentDocument);
            IDocumentWindowContentControl newDocument = (e.Window as IDocumentWindow)?.ContentControl;

            if (SelectedDocument != null)
            {
                SelectedDocument.WindowDeselected();
                SelectedDocument = null;
            }

            SelectedDocument = newDocument;

            if (SelectedDocument != null)
            {
                SelectedDocument.WindowSelected();
            }

            SelectedDocumentChanged?.Invoke(this, new DocumentWindowsEventArgs(newDocument));
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// Raises DocumentCreated once for each document holder in the batch; tool windows opened in
    /// the same event are ignored.
    /// </summary>
    private void DockManagerWindowsOpened(object sender, QuaneniaSoftware.Windows.Controls.Docking.DockingWindowsEventArgs e)
    {
        foreach (QuaneniaSoftware.Windows.Controls.Docking.DockingWindow window in e.Windows)
        {
            if (window is DocumentWindowHolder openedHolder)
            {
                DocumentCreated?.Invoke(this, new DocumentWindowsEventArgs(openedHolder.ContentControl));
            }
        }
    }

    /// <summary>
    /// DocumentClosed is raised before CloseHolder, so handlers still see the document in its open
    /// state. When the content isn't a DocumentWindowBaseWPF, the event carries null and
    /// CloseHolder is skipped.
    /// </summary>
    private void DockManagerWindowsClosed(object sender, QuaneniaSoftware.Windows.Controls.Docking.DockingWindowsEventArgs e)
    {
        foreach (QuaneniaSoftware.Windows.Controls.Docking.DockingWindow window in e.Windows)
        {
            if (window is DocumentWindowHolder documentHolder)
            {
                var documentWindow = documentHolder.ContentControl as DocumentWindowBaseWPF;

                DocumentClosed?.Invoke(this, new DocumentWindowsEventArgs(documentWindow));
                documentWindow?.CloseHolder();
            }
        }
    }

    /// <summary>
    /// Any document in the batch whose CanCloseWindow is false sets Cancel on the event. Cancel is
    /// never set back to false, so a later document that can close doesn't undo the refusal. A null
    /// content control, or one that isn't a DocumentWindowBaseWPF, does not cancel.
    /// </summary>
    private void DockManagerWindowsClosing(object sender,
        QuaneniaSoftware.Windows.Controls.Docking.DockingWindowsEventArgs e)
    {
        foreach (QuaneniaSoftware.Windows.Controls.Docking.DockingWindow window in e.Windows)
        {
            if (window is DocumentWindowHolder documentHolder)
            {
                var documentWindow = documentHolder.ContentControl as DocumentWindowBaseWPF;

                if (documentWindow?.CanCloseWindow == false)
                {
                    e.Cancel = true;
                }
            }
        }
    }
    #endregion


    public Dictionary<string, ICommand> IdeCommands => CommandManager.IdeCommands;

    /// <summary>
    /// Only document tabs get the extra entries. Save, save-and-close, copy-path and open-folder
    /// are inserted at positions 0, 2, 3 and 4, interleaving with the dock site's own items. They
    /// are left out for the start page and for menus of auto-hidden windows. Every MenuItem header,
    /// including the dock site's built-in ones, then goes through GetLocalizedText.
    /// </summary>
    private void DockManagerMenuOpening(object sender, QuaneniaSoftware.Windows.Controls.Docking.DockingMenuEventArgs e)
    {
        if (!(e.Window is DocumentWindowHolder))
        {
            return;
        }

        // Each item's enabled state is a snapshot of its command's IsAllowed, taken at the moment
        // the menu opens.
        var saveMenuItem = new ContextMenuItemWpf(CommandManager.IdeCommands["Context.DocumentWindowContextCommandSave"]);
        saveMenuItem.IsEnabled = saveMenuItem.Command.IsAllowed;
        var saneAndCloseMenuItem = new ContextMenuItemWpf(CommandManager.IdeCommands["Context.DocumentWindowContextCommandSaveAndClose"]);
        saneAndCloseMenuItem.IsEnabled = saneAndCloseMenuItem.Command.IsAllowed;
        var copyFullPathMenuItem = new ContextMenuItemWpf(CommandManager.IdeCommands["Context.DocumentWindowContextCommandCopyFullPath"]);
        copyFullPathMenuItem.IsEnabled = copyFullPathMenuItem.Command.IsAllowed;
        var openParentContainingFolderMenuItem = new ContextMenuItemWpf(CommandManager.IdeCommands["Context.DocumentWindowContextCommandOpenFolder"]);
        openParentContainingFolderMenuItem.IsEnabled = openParentContainingFolderMenuItem.Command.IsAllowed;
        var closeMenuItem = new ContextMenuItemWpf(CommandManager.IdeCommands[new Close().FullName]);
        openParentContainingFolderMenuItem.IsEnabled = openParentContainingFolderMenuItem.Command.IsAllowed;
        var closeAllOthers = new ContextMenuItemWpf(CommandManager.IdeCommands[new StandardCommandCloseAllButCurrent().FullName]);
        openParentContainingFolderMenuItem.IsEnabled = openParentContainingFolderMenuItem.Command.IsAllowed;
        var closeAllMenuItem = new ContextMenuItemWpf(CommandManager.IdeCommands[new StandardCommandCloseAllWindows().FullName]);
        openParentContainingFolderMenuItem.IsEnabled = openParentContainingFolderMenuItem.Command.IsAllowed;

        // With no selected document the menu keeps the dock site's defaults, and its headers are
        // not localized.
        if (SelectedDocument == null)
        {
            return;
        }
        var menu = e.Menu;

        if (!(SelectedDocument is DocumentWindowStartPageWPF) && e.Kind != QuaneniaSoftware.Windows.Controls.Docking.DockingMenuKind.AutoHidden)
        {
            menu.Items.Insert(0, saveMenuItem);
            menu.Items.Insert(2, saneAndCloseMenuItem);
            menu.Items.Insert(3, copyFullPathMenuItem);
            menu.Items.Insert(4, openParentContainingFolderMenuItem);
        }

        foreach (var menuItem in menu.Items)
        {
            if (menuItem is System.Windows.Controls.MenuItem item)
            {
                item.Header = GetLocalizedText(item.Header.ToString());
            }
        }

    }

    /// <summary>
    /// Maps the dock site's fixed English headers to localized strings. Any other header, including
    /// one already localized or inserted above, passes through unchanged.
    /// </summary>
    private static string GetLocalizedText(string itemText)
    {
        return itemText switch
        {
            "Floating" => Strings.DefaultContextMenu_Floating,
            "Dockable" => Strings.DefaultContextMenu_Dockable,
            "Tabbed Document" => Strings.DefaultContextMenu_TabbedDocument,
            "Auto-Hide" => Strings.DefaultContextMenu_AutoHide,
            "Hide" => Strings.DefaultContextMenu_Hide,
            "Close Others" => Commands.CloseAllButCurrent.MenuItemText,
            _ => itemText
        };
    }

    /// <summary>
    /// Creates the tool control with its parameterless constructor and wraps it in a
    /// ToolWindowHolder under the given key. When attachToWindowKey names an existing tool window,
    /// the new one is attached to it and keeps the module's GroupName. Otherwise it docks on the
    /// side given by InitialPosition, and its group name is overwritten with that side's name. A
    /// Hidden window is then auto-hidden. The method returns the inner control, not the holder.
    /// </summary>
    internal object CreateToolWindow(string key, DockableWindowProperties properties, string attachToWindowKey = null)
    {
        var control = Activator.CreateInstance(properties.ControlType);
        ToolWindowHolder window = new ToolWindowHolder(DockManager, key, properties.Title, null, control);

        window.WindowGroupName = properties.GroupName;

        if (!string.IsNullOrEmpty(attachToWindowKey) && DockManager.ToolWindows.Contains(attachToWindowKey))
        {
            window.Attach(DockManager.ToolWindows[attachToWindowKey]);
        }
        else
        {
            QuaneniaSoftware.Windows.Controls.Side dockType = GetDockOperationType(properties.InitialPosition);

            window.WindowGroupName = GetDockOperationTypeName(properties.InitialPosition);

            window.DefaultDockSide = dockType;
            window.Activate();
        }

        if (properties.InitialPosition == DockPosition.Hidden)
        {
            window.AutoHide(GetDockOperationType(properties.InitialPosition));
        }

        window.CanBecomeDocument = properties.CanBecomeDocument;

        return control;
    }

    /// <summary>
    /// Hidden maps to Left, so auto-hidden windows collapse to the left edge. The switch expression
    /// has no discard arm, so any other DockPosition value throws SwitchExpressionException.
    /// </summary>
    private QuaneniaSoftware.Windows.Controls.Side GetDockOperationType(DockPosition dockPosition)
    {
        return dockPosition switch
        {
            DockPosition.Hidden => QuaneniaSoftware.Windows.Controls.Side.Left,
            DockPosition.Right => QuaneniaSoftware.Windows.Controls.Side.Right,
            DockPosition.Bottom => QuaneniaSoftware.Windows.Controls.Side.Bottom,
            DockPosition.Left => QuaneniaSoftware.Windows.Controls.Side.Left
        };
    }

    /// <summary>
    /// Same mapping as strings, used as the group name. Here the discard arm sends any other
    /// position to "Left".
    /// </summary>
    private string GetDockOperationTypeName(DockPosition dockPosition)
    {
        return dockPosition switch
        {
            DockPosition.Hidden => "Left",
            DockPosition.Right => "Right",
            DockPosition.Bottom => "Bottom",
            _ => "Left"
        };
    }

    /// <summary>
    /// Creates only the content control, with its parameterless constructor. It gets no holder, no
    /// Saving/Saved hooks and no activation, unlike the private overload that takes a bool.
    /// </summary>
    public IDocumentWindowContentControl CreateDocument(DocumentWindowProperties prop)
    {
        return (IDocumentWindowContentControl)Activator.CreateInstance(prop.DocumentWindowType);
    }

    public event EventHandler<DocumentWindowsEventArgs> DocumentCreated;

    public event EventHandler<DocumentWindowsEventArgs> DocumentSaving;

    public event EventHandler<DocumentWindowsEventArgs> DocumentClosed;

    public event EventHandler<DocumentWindowsEventArgs> DocumentSaved;

    public event EventHandler<DocumentWindowBarLayoutEventArgs> DocumentWindowDefaultBarLayoutChanged;

    public void RaiseDocumentWindowDefaultBarLayoutChangedEvent(XmlDocument layout, string defaultLayoutFilename)
    {
        DocumentWindowDefaultBarLayoutChanged?.Invoke(this, new DocumentWindowBarLayoutEventArgs(layout));
    }

    public event EventHandler<DocumentWindowsEventArgs> SelectedDocumentChanged;

    public event EventHandler<DocumentWindowsEventArgs> SelectedDocumentChanging;

    private void RaiseSelectedDocumentChangingEvent(IDocumentWindowContentControl window)
    {
        SelectedDocumentChanging?.Invoke(this, new DocumentWindowsEventArgs(window));
    }

    /// <summary>
    /// On Mac, open is used with -R to reveal a file, or with the plain quoted path to open a
    /// directory. On Windows, explorer.exe uses /select to highlight a file, or opens the folder
    /// path directly. Empty or invalid paths return silently, and launch errors are shown to the
    /// user rather than thrown.
    /// </summary>
    public void OpenFolderInExplorer(string filePath, bool isDirectory = false)
    {
        try
        {
            if (string.IsNullOrEmpty(filePath) || !Common.IsFilePathValid(filePath)) return;

            if (JaldaLinContext.IsMac)
            {
                var argPath = isDirectory ? $"\"{filePath}\"" : $"-R \"{filePath}\"";
                System.Diagnostics.Process.Start("open", argPath);
            }
            else
            {
                System.Diagnostics.Process.Start("explorer.exe", isDirectory ? filePath : $@"/select,""{filePath}""");
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// Starts cmd.exe through the shell with folderPath as its working directory. Empty or invalid
    /// paths are ignored, and start failures are shown to the user.
    /// </summary>
    public void OpenFolderInCommandPrompt(string folderPath)
    {
        try
        {
            if (string.IsNullOrEmpty(folderPath) || !Common.IsFilePathValid(folderPath)) return;

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                WorkingDirectory = folderPath,
                FileName = "cmd.exe",
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal,
                RedirectStandardInput = false,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// Compares exact runtime types, so a module that derives from type does not count as
    /// registered.
    /// </summary>
    public bool IsModuleTypeRegistered(Type type)
    {
        return RegisteredModules.Find(module => module.GetType() == type) != null;
    }

    /// <summary>
    /// Commands marked IDontAddToList, and commands whose FullName is already present, are skipped
    /// silently. The command enters the IDE command table before the name and category checks, so a
    /// command that fails them stays registered there but never gets a toolbar button.
    /// </summary>
    public void AddCommand(ICommand command)
    {
        if (command is IDontAddToList) return;
        if (CommandManager.IdeCommands.ContainsKey(command.FullName)) return;

        CommandManager.IdeCommands.Add(command.FullName, command);

        if (string.IsNullOrEmpty(command.Name))
        {
            throw new CPException(string.Format(Messages.CommandNameIsNullForClassP0.Text, command.GetType().Name));
        }

        if (string.IsNullOrEmpty(command.Category))
        {
            throw new CPException(string.Format(Messages.CommandCategoryIsNullForClassP0.Text, command.GetType().Name));
        }

        BarManager.Commands.Add(new ToolBarButtonCommand(command));
    }

    #region Setup

    /// <summary>
    /// Dictionary.Add throws ArgumentException when two modules declare the same Key, and that
    /// exception escapes Initialize.
    /// </summary>
    private void AddDockableWindows()
    {
        foreach (var prop in RegisteredModules.SelectMany(module => module.DockableWindows))
        {
            DockableWindows.Add(prop.Key, prop);
        }
    }

    /// <summary>
    /// Window types are deduplicated by class name, and the first module's properties win. The
    /// Where filter runs lazily against the growing dictionary, so a type listed twice within one
    /// module is also added only once. Each accepted type adds its file types to
    /// RegisteredFileTypes and seeds the name counter for FileTypes[0], which must exist or
    /// indexing throws.
    /// </summary>
    private void AddDocumentTypes()
    {
        foreach (var module in RegisteredModules)
        {
            foreach (var prop in module.DocumentWindowTypes
                                       .Where(prop => !DocumentWindows.ContainsKey(prop.DocumentWindowType.Name)))
            {
                DocumentWindows.Add(prop.DocumentWindowType.Name, prop);
                RegisteredFileTypes ??= Array.Empty<FileType>();

                RegisteredFileTypes = RegisteredFileTypes.Concat(prop.AssociatedFileTypes)
                                                         .Distinct()
                                                         .ToArray();

                _NextDocWindow[prop.FileTypes[0]] = 0;
            }
        }
    }

    #endregion
    public ISelmerelMenuBar MainMenu => _BarManager.MainMenu;

    public void AddCommandToMainMenu(ISelmerelBarCommand command, int index)
    {
        _BarManager.AddMenuItem(command, null, index);
    }

    private void AddToolBars()
    {
        foreach (var toolBar in
                 RegisteredModules.SelectMany(module => module.Toolbars)
             )
        {
            _BarManager.AddToolbar(toolBar);
        }

    }

    private void AddPopupMenus()
    {
        foreach (var menu in RegisteredModules.SelectMany(module => module.PopupMenus))
        {
            CommandManager.PopupMenus.Add(menu);
        }
    }

    /// <summary>
    /// Order follows dependency: every step reads RegisteredModules, and AddBarManagerModes also
    /// needs BarManager to be set. Dockable windows must be collected before Initialize builds the
    /// View menu from them.
    /// </summary>
    private void Setup()
    {
        AddDockableWindows();
        AddDocumentTypes();
        AddDocumentTemplates();
        AddToolBars();
        AddPopupMenus();
        AddBarManagerModes();
        AddFileMruTags();
    }

    /// <summary>
    /// Templates are appended in module order; this step does not filter duplicates between
    /// modules.
    /// </summary>
    private void AddDocumentTemplates()
    {
        foreach (var module in RegisteredModules)
        {
            DocumentTemplates.AddRange(module.DocumentTemplates);
        }
    }

    /// <summary>
    /// Skips tags whose MruTag is already present. Because Where is evaluated lazily against the
    /// growing list, a duplicate found later in the same pass is dropped too, and the first
    /// occurrence is kept.
    /// </summary>
    private void AddFileMruTags()
    {
        foreach (var fileMruTag in RegisteredModules
                                    .SelectMany(module => module.FileMruTags)
                                    .Where(info => !MruTagExists(info))
        )
        {
            FileMruTags.Add(fileMruTag);
        }
    }

    private bool MruTagExists(FileMruInfo mruTag)
    {
        return FileMruTags.Any(mruInfo => mruInfo.MruTag == mruTag.MruTag);
    }

    /// <summary>
    /// Turns off user customization of bars before adding every module's bar modes.
    /// </summary>
    private void AddBarManagerModes()
    {
        BarManager.CustomizeEnabled = false;
        BarManager.QuickCustomizeEnabled = false;
        foreach (var mode in RegisteredModules.SelectMany(module => module.BarManagerModes))
        {
            BarManager.Modes.Add(mode);
        }
    }

    #region IIdeManager Members and Overrides

    /// <summary>
    /// Module contributions are collected first, and the View menu is built from them. Initialized
    /// is then raised, which also lets timer ticks refresh. Only after that are the start-up tool
    /// windows created, so Initialized handlers run before those windows exist. A failure creating
    /// one of them escapes Initialize as a CPException.
    /// </summary>
    public void Initialize()
    {
        Setup();

        // Add view menu items for all dockable windows
        AddViewMenuItemsForDockableWindows();

        OnInitialize();

        RaiseRaiseInitializedEvent();

        CreateDockableWindows();
    }

    /// <summary>
    /// Expects the main menu to hold a Main.View link with a View.DockableWindows expander under
    /// it. It first adds a group listing every dockable window sorted by menu text, then one group
    /// per submenu name in sorted key order. Each window therefore appears twice, once in the full
    /// list and once in its own submenu, and each appearance registers a separate command with the
    /// bar manager.
    /// </summary>
    private void AddViewMenuItemsForDockableWindows()
    {
        var viewLink = (WPFBarCommandLink)BarManager.MenuBar.CommandLinks["Main.View"];
        var dockableWindows = ((WPFBarPopupButtonCommand)viewLink.CommandCore).CommandLinks["View.DockableWindows"]
        .CommandCore as WPFBarExpanderButtonCommand;

        var builder = new ToolBarBuilderBase();

        SortedDictionary<string, List<DockableWindowProperties>> grouped = GetGrouped();

        var groupedList = grouped.Values.SelectMany(item => item).OrderBy(item => item.MenuItemText).ToList();

        AddGroup(Localizable.DockWin.ToolWindowsGroup, groupedList);

        grouped.Keys.ForEach(item =>
        {
            AddGroup(item, grouped[item]);
        });
        _BarManager.UpdateMenuItem(viewLink.CommandCore as ISelmerelCompositeCommand);

        void AddGroup(string groupName, List<DockableWindowProperties> list)
        {
            var groupCommand = new WPFToolBarPopupButtonCommand("DockableWindows", groupName) { Text = groupName };
            list.ForEach(properties => groupCommand.Add(ToolBarBuilderBase.MakeLink(CreateViewItemCommand(properties))));
            dockableWindows.Add(groupCommand, false);
        }
    }

    /// <summary>
    /// A window without a SubMenuName is given the Undefined label, written back into its
    /// properties, so such windows share one group. Keys are sorted by the default string comparer.
    /// Within a group, windows keep the enumeration order of DockableWindows.
    /// </summary>
    private SortedDictionary<string, List<DockableWindowProperties>> GetGrouped()
    {
        var grouped = new SortedDictionary<string, List<DockableWindowProperties>>();

        foreach (var item in DockableWindows.Values)
        {
            item.SubMenuName ??= Strings.Undefined;

            if (!grouped.TryGetValue(item.SubMenuName, out var list))
            {
                list = new List<DockableWindowProperties>();
                grouped.Add(item.SubMenuName, list);
            }

            list.Add(item);
        }

        return grouped;
    }


    private void AddViewItem(WPFBarExpanderButtonCommand dockableWindows, ToolBarBuilderBase builder,
                             DockableWindowProperties properties, bool newGroup)
    {
        var command = CreateViewItemCommand(properties);
        dockableWindows.Add(command.FullName, BarManager, newGroup);
    }

    /// <summary>
    /// Every call builds a fresh view-menu command and registers a toolbar button for it with the
    /// bar manager.
    /// </summary>
    private DockWindowInViewMenu CreateViewItemCommand(DockableWindowProperties properties)
    {
        var command = new DockWindowInViewMenu(properties);
        BarManager.Commands.Add(new ToolBarButtonCommand(command));
        return command;
    }

    public event EventHandler Initialized;

    /// <summary>
    /// IsInitialized is set only after the handlers return, so a timer tick raised from inside an
    /// Initialized handler is still ignored.
    /// </summary>
    private void RaiseRaiseInitializedEvent()
    {
        if (Initialized is not null)
        {
            Initialized(this, EventArgs.Empty);
        }

        IsInitialized = true;
    }

    private void OnInitialize()
    {

    }

    /// <summary>
    /// Reuses or creates each tool window flagged CreateAtStart. The first failure is rethrown as a
    /// CPException that names the window's menu text and the inner message, and the windows after
    /// it are not created.
    /// </summary>
    private void CreateDockableWindows()
    {
        foreach (var properties in DockableWindows.Values.Where(properties => properties.CreateAtStart))
        {
            try
            {
                CreateDockableWindow(properties.Key, true);
            }
            catch (Exception ex)
            {
                throw new CPException(string.Format(Messages.ErrorCreatingDockableWindowP0_P1.Text, properties.MenuItemText, ex.Message), ex);
            }
        }
    }

    public bool PopupMenuExists(string name)
    {
        return _BarManager.PopupMenus.Contains(name);
    }

    /// <summary>
    /// The extension is tried first. With no usable extension, the file is read as XML and its root
    /// element is matched against TopXmlElement. Csv is folded into Delimited so both share one
    /// window type: "data.csv" parses to Csv, becomes Delimited, and returns the first type
    /// associating Delimited. Null means no type matched.
    /// </summary>
    public Type GetDocumentWindowTypeForFile(string filePath)
    {
        FileType type = GetFileTypeForPath(filePath);

        if (type == FileType.None)
        {
            type = GuessFileType(filePath);
        }

        if (type == FileType.Csv)
        {
            type = FileType.Delimited;
        }

        return GetDocumentWindowType(type);
    }

    /// <summary>
    /// Returns the first registered window type whose AssociatedFileTypes contains the file type,
    /// in the dictionary's enumeration order. None returns null.
    /// </summary>
    private Type GetDocumentWindowType(FileType type)
    {
        if (type == FileType.None)
        {
            return null;
        }

        return DocumentWindows.Values
                              .Where(prop => prop.AssociatedFileTypes.Contains(type))
                              .Select(prop => prop.DocumentWindowType)
                              .FirstOrDefault();
    }

    private DocumentWindowProperties GetDocumentWindowProperties(FileType fileType)
    {
        if (fileType == FileType.None)
        {
            return null;
        }
        else
        {
            return DocumentWindows.Values
                          .FirstOrDefault(prop => prop.AssociatedFileTypes.Contains(fileType));
        }
    }


    /// <summary>
    /// Any failure, including a file that can't be opened, yields None. Callers then fall back to
    /// DefaultDocumentWindowType or report the file as unrecognized instead of throwing.
    /// </summary>
    private FileType GuessFileType(string filePath)
    {
        try
        {
            string element = GetTopElement(filePath);

            return string.IsNullOrEmpty(element) ? FileType.None : GetFileTypeForTopElement(element);
        }
        catch (Exception)
        {
            return FileType.None;
        }
    }

    /// <summary>
    /// Returns the first FileTypes entry of the first window type that declares this root element.
    /// It returns Unknown, not None, when XML was read but no type claims its root.
    /// </summary>
    private FileType GetFileTypeForTopElement(string topElement)
    {
        foreach (var prop in DocumentWindows.Values.Where(prop => prop.TopXmlElement == topElement))
        {
            return prop.FileTypes.First();
        }

        return FileType.Unknown;
    }

    /// <summary>
    /// MoveToContent skips any declaration, comments and whitespace, so only the beginning of the
    /// file up to the root element is read. A parse error gives null, while failure to open the
    /// stream is wrapped in a CPException.
    /// </summary>
    private string GetTopElement(string filePath)
    {
        try
        {
            using (Stream stream = CPFileStream.CreateRead(filePath))
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(stream))
                    {
                        reader.MoveToContent();
                        return reader.NodeType == XmlNodeType.Element ? reader.Name : null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    /// <summary>
    /// The extension is the text after the last dot, matched case-insensitively against FileType
    /// names. A dot at position 0 or at the end gives None: ".gitignore" and "report." both return
    /// None. "dir.v2/file" takes "v2/file" as the extension, which doesn't parse and also gives
    /// None.
    /// </summary>
    private FileType GetFileTypeForPath(string filePath)
    {
        int index = filePath.LastIndexOf(".", JaldaLinContext.Comparers.CaseSensitiveStringComparison);

        if (index <= 0 || index == filePath.Length - 1)
        {
            return FileType.None;
        }

        return GetEnumValue(filePath.Substring(index + 1));
    }

    private static FileType GetEnumValue(string extension)
    {
        FileType fileType;

        return !Enum.TryParse(extension, true, out fileType) ? FileType.None : fileType;
    }

    public event EventHandler<EventArgs> TimerTick;

    /// <summary>
    /// Visits only first-level links and asks each wrapped bar command that can set its own text to
    /// do so; nested links are not descended into.
    /// </summary>
    public void SetLabelCommandTexts(ISelmerelBarCommandLinkCollection commandLinks)
    {
        foreach (ISelmerelBarCommandLink link in commandLinks)
        {
            if (link.CommandCore is IIsBarCommandWrapper wrapper)
            {
                if (wrapper.UiBarCommand is IAllowsSettingText textSetter)
                {
                    textSetter.SetText();
                }
            }
        }
    }

    /// <summary>
    /// Handlers run before the enabled/checked refresh, so any state they change is reflected in
    /// the same tick.
    /// </summary>
    public void RaiseTimerTickEvent()
    {
        if (!IsInitialized) return;

        if (TimerTick != null)
        {
            TimerTick(this, EventArgs.Empty);
        }

        RefreshEnabledDisabled();
    }

    private delegate void ActivateDockableWindowDelegate(string key, bool focus);

    private delegate void ReloadFilesDelegate(System.Collections.Specialized.StringCollection filePaths);

    public void ActivateDockableWindow(string key, bool focus = false)
    {
        PerformActivateDockableWindow(key, focus);
    }

    /// <summary>
    /// Runs synchronously on the dock site's dispatcher. An existing tool window is activated,
    /// otherwise one is created, and an unknown key throws CPException from CreateDockableWindow.
    /// </summary>
    private void PerformActivateDockableWindow(string key, bool focus)
    {
        DockManager.Dispatcher.Invoke(() =>
        {
            if (DockManager.ToolWindows.Contains(key))
            {
                DockManager.ToolWindows[key].Activate(focus);
            }
            else
            {
                CreateDockableWindow(key, focus);
            }
        });

    }

    /// <summary>
    /// Both this and the visibility check return false when no tool window with the key exists yet.
    /// </summary>
    public bool IsDockableWindowFocused(string key)
    {
        return DockManager.ToolWindows.Contains(key) && DockManager.ToolWindows[key].IsActive;
    }

    public bool IsDockableWindowVisible(string key)
    {
        return DockManager.ToolWindows.Contains(key) && DockManager.ToolWindows[key].IsVisible;
    }

    /// <summary>
    /// Closes the tool window under key; a key with no tool window is ignored.
    /// </summary>
    public void HideDockableWindow(string key)
    {
        if (!DockManager.ToolWindows.Contains(key))
        {
            return;
        }

        DockManager.ToolWindows[key].Close();
    }

    /// <summary>
    /// documentType is compared with each control's DocumentType, and null accepts every type. Each
    /// window is inspected inside a synchronous call on the application dispatcher. The saveable
    /// check comes before the null check, and only ISupportsSave controls pass when saveableOnly is
    /// set. Before the dock site is assigned, the result is an empty array.
    /// </summary>
    public IDocumentWindowContentControl[] GetDocuments(string documentType = null, bool saveableOnly = false)
    {
        var list = new List<IDocumentWindowContentControl>();

        if (DockManager == null)
        {
            return list.ToArray();
        }

        foreach (var window in DockManager.DocumentWindows)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var control = (window as DocumentWindowHolder)?.ContentControl;

                if (saveableOnly && control is not ISupportsSave) return;

                if (control == null) return;

                if (documentType == null || control.DocumentType == documentType)
                    list.Add(control);
            });
        }

        return list.ToArray();
    }

    public IDocumentWindowContentControl CreateNewFileDocument(string documentType, IPersistable newInstance = null)
    {
        return CreateNewFileDocument(documentType, true, newInstance);
    }

    public IDocumentWindowContentControl CreateNewFileDocument(string documentType, bool activate, IPersistable newInstance = null)
    {
        return CreateNewFileDocument(documentType, activate, true, newInstance);
    }

    /// <summary>
    /// The window is created unactivated and named from the per-type counter. It then adopts
    /// newInstance when it is persistable and one was given; otherwise, when createNewObject is
    /// set, it builds a fresh object. Activation comes last, so the window appears with its name
    /// and content already set.
    /// </summary>
    private IDocumentWindowContentControl CreateNewFileDocument(string documentType, bool activate, bool createNewObject, IPersistable newInstance = null)
    {
        var windowContentControl = CreateDocument(documentType, false);
        windowContentControl.Text = GetNextDocumentName(windowContentControl);

        if (windowContentControl is IDocumentWindowPersistableBase documentWindowPersistableBase &&
            newInstance != null)
        {
            documentWindowPersistableBase.CurrentInstance = newInstance;
        }
        else if (createNewObject)
        {
            windowContentControl.NewObject();
        }

        if (activate)
        {
            windowContentControl.Activate(true);
        }

        return windowContentControl;
    }

    /// <summary>
    /// Returns null in three cases: no path (the user is told), the file already open (that window
    /// is activated instead), or no matching type and no DefaultDocumentWindowType (the user is
    /// told). For cloud paths, the listed spreadsheet, database, word-processor and PDF extensions
    /// throw instead. The returned window is neither opened nor activated.
    /// </summary>
    private IDocumentWindowFile CreateWindow(string filePath, IFileContext fileContext)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            InfoBoxWPF.Show(Messages.FilePathNotProvided.Text);
            return null;
        }

        if (CloudPath.IsCloudPath(filePath))
        {
            var extension = FilePath.GetExtension(filePath)?.ToLower();

            switch (extension)
            {
                case ".xls":
                case ".mdb":
                case ".doc":
                case ".pdf":
                case ".xlsx":
                case ".xlsb":
                case ".docx":
                    throw new Exception(Messages.OpeningCpPathsInThirdPartyApplicationIsNotSupported.Text);
            }
        }

        Type windowType = GetDocumentWindowTypeForFile(filePath);

        if (windowType != null)
        {
            IDocumentWindowContentControl window = GetDocumentIfAlreadyOpen(windowType, filePath);

            if (window != null)
            {
                window.Activate(true);
                return null;
            }
        }

        if (windowType == null)
        {
            if (DefaultDocumentWindowType == null)
            {
                InfoBoxWPF.Show(string.Format(Messages.DocumentTypeP0IsNotRecognized.Text, filePath));
                return null;
            }

            windowType = DefaultDocumentWindowType;
        }

        // Goes through the public CreateDocument, so Saving/Saved are already forwarded. The
        // window type must implement IDocumentWindowFile, or the cast throws.
        var window2 = (IDocumentWindowFile)CreateDocument(windowType.Name, false);
        window2.Context = fileContext;

        return window2;
    }

    /// <summary>
    /// Null both when the file was already open and when opening failed or was refused, so the two
    /// outcomes cannot be told apart from the result.
    /// </summary>
    public IDocumentWindowContentControl CreateFileDocumentAndOpen(string filePath, IFileContext context = null)
    {
        IDocumentWindowFile window = CreateWindow(filePath, context);
        return window == null ? null : OpenDocument(filePath, context, window);
    }

    public async Task<IDocumentWindowContentControl> CreateFileDocumentAndOpenAsync(string filePath, IFileContext context = null)
    {
        IDocumentWindowFile window = CreateWindow(filePath, context);
        return window == null ? null : await OpenDocumentAsync(filePath, context, window);
    }

    /// <summary>
    /// The window type comes from the real file path, but the content is loaded from the auto-save
    /// data. A window that can't load auto-saves, or whose load returns false, is closed. For query
    /// editors the saved connection info is restored and a new connection is opened before
    /// activation.
    /// </summary>
    public void OpenAutoSavedDocument(AutoSaveFileInfo asfInfo, IFileContext fileContext = null)
    {
        IDocumentWindowFile window = CreateWindow(asfInfo.ActualFilePath, fileContext);

        if (window == null)
        {
            return;
        }

        if (window is not ISupportsAutoSave autoSave)
        {
            window.CloseHolder();
            return;
        }

        try
        {
            if (!autoSave.LoadAutoSaved(asfInfo))
            {
                window.CloseHolder();
                return;
            }

            window.PerformPostOpen();

            if (window is IQueryEditorWindow queryWindow && asfInfo.DbInfo != null)
            {
                queryWindow.DbInfo = asfInfo.DbInfo;
                queryWindow.Connection = queryWindow.DbInfo.CreateAndOpenConnection();
            }

            window.Activate(true);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// FilePath is set before Open so the window knows its path while it loads. A false return or
    /// an exception closes the holder and yields null, and an exception is also shown to the user.
    /// Only a successful open is post-processed and activated.
    /// </summary>
    private IDocumentWindowFile OpenDocument(string filePath, IFileContext context, IDocumentWindowFile window)
    {
        window.FilePath = filePath;

        try
        {
            if (!window.Open(filePath, context))
            {
                window.CloseHolder();
                return null;
            }

            window.PerformPostOpen();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);

            window.CloseHolder();
            return null;
        }

        window.Activate(true);

        return window;
    }

    /// <summary>
    /// Same steps as OpenDocument, with PerformPostOpen and activation running after the awaited
    /// open completes.
    /// </summary>
    private async Task<IDocumentWindowFile> OpenDocumentAsync(string filePath, IFileContext context, IDocumentWindowFile window)
    {
        window.FilePath = filePath;

        try
        {
            if (!await window.OpenAsync(filePath, context))
            {
                window.CloseHolder();
                return null;
            }

            window.PerformPostOpen();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);

            window.CloseHolder();
            return null;
        }

        window.Activate(true);

        return window;
    }

    /// <summary>
    /// The dashboard's Name serves both for choosing the window type and as its FilePath. Nothing
    /// is read from disk, because the document object is assigned directly. The method returns
    /// silently when that name is already open or the window isn't persistable.
    /// </summary>
    public void OpenDashboard(VisualizationDashboardDocument document)
    {
        if (CreateWindow(document.Name, null) is not DocumentWindowPersistableBaseWPF windowContentControl)
        {
            return;
        }

        windowContentControl.CurrentInstance = document;
        windowContentControl.FilePath = document.Name;

        windowContentControl.Activate(true);
    }

    public IDocumentWindowContentControl GetDocumentIfAlreadyOpen(string filePath)
    {
        var windowType = GetDocumentWindowTypeForFile(filePath);

        return windowType == null ? null : GetDocumentIfAlreadyOpen(windowType, filePath);
    }

    /// <summary>
    /// Matches first by window class name and then by exact, case-sensitive FilePath. Every open
    /// document of that class must implement IDocumentWindowFile, or Cast throws.
    /// </summary>
    public IDocumentWindowContentControl GetDocumentIfAlreadyOpen(Type type, string filePath)
    {
        var document = GetDocuments(type.Name, false)
                .Cast<IDocumentWindowFile>().FirstOrDefault(window => window.FilePath == filePath);

        return document;
    }

    /// <summary>
    /// Uses the first window type associated with the file type and silently does nothing for None
    /// or an unregistered type. The name uses the caller's prefix and this file type, not the
    /// window's own NewFileNamePrefix.
    /// </summary>
    public void CreateNewDocument(string prefix, FileType fileType)
    {
        DocumentWindowProperties prop = GetDocumentWindowProperties(fileType);

        if (prop == null)
        {
            return;
        }

        var window = (IDocumentWindowContentControl)(IDocumentWindowFile)CreateDocument(prop.DocumentWindowType.Name, false);
        window.Text = GetNextDocumentName(prefix, fileType);
        window.NewObject();
        window.Activate(true);
    }

    /// <summary>
    /// documentType is the window class's simple name as keyed in DocumentWindows, and unknown
    /// names throw a CPException. Save-capable documents are hooked so their Saving/Saved events
    /// are re-raised as DocumentSaving/DocumentSaved with the document as Window.
    /// </summary>
    public IDocumentWindowContentControl CreateDocument(string documentType, bool activate = true)
    {
        if (!DocumentWindows.ContainsKey(documentType))
        {
            throw new CPException(string.Format(Messages.DocumentWindowTypeP0NotFound.Text, documentType));
        }

        var prop = DocumentWindows[documentType];

        var doc = CreateDocument(prop, activate);

        if (doc is ISupportsSave save)
        {
            save.Saving += IdeManager_Saving;
            save.Saved += Save_Saved;
        }

        return doc;
    }

    /// <summary>
    /// The holder is created first and passed to the document's constructor, so each document
    /// window type needs a constructor taking the holder. The two are then linked both ways before
    /// any activation.
    /// </summary>
    private IDocumentWindowContentControl CreateDocument(DocumentWindowProperties prop, bool activate)
    {
        DocumentWindowHolder window = new DocumentWindowHolder(DockManager);
        IDocumentWindowContentControl doc = (IDocumentWindowContentControl)Activator.CreateInstance(prop.DocumentWindowType, window);

        window.SetDocumentWindow(doc);
        doc.ParentDocumentWindow = window;

        if (activate)
        {
            doc.Activate(true);
        }

        return doc;
    }

    private void Save_Saved(object sender, EventArgs e)
    {
        DocumentSaved?.Invoke(this, new DocumentWindowsEventArgs
        {
            Window = sender as IDocumentWindowContentControl
        });
    }

    private void IdeManager_Saving(object sender, EventArgs e)
    {
        DocumentSaving?.Invoke(this, new DocumentWindowsEventArgs
        {
            Window = sender as IDocumentWindowContentControl
        });
    }

    /// <summary>
    /// Looks up the window's runtime class name, so a type never registered throws
    /// KeyNotFoundException.
    /// </summary>
    public string GetNextDocumentName(IDocumentWindowContentControl window)
    {
        var prop = DocumentWindows[window.GetType().Name];
        return GetNextDocumentName(prop);
    }

    private string GetNextDocumentName(DocumentWindowProperties prop)
    {
        return GetNextDocumentName(prop.NewFileNamePrefix, prop.FileTypes.First());
    }

    /// <summary>
    /// Increments and stores the per-type counter, then appends the number and the file type name
    /// as an extension. With prefix "Doc", type T and a stored counter of 2, the counter becomes 3
    /// and the name is "Doc3.T". An unseen type starts from 0, so its first name ends in 1. Nothing
    /// here lowers the counter, so closing documents doesn't free numbers.
    /// </summary>
    public string GetNextDocumentName(string prefix, FileType fileType)
    {
        var name = prefix;

        int nextWindow = 0;

        if (_NextDocWindow.ContainsKey(fileType))
        {
            nextWindow = _NextDocWindow[fileType];
        }

        nextWindow++;

        string fileName = string.Concat(name + nextWindow.ToString(), $".{fileType}");
        _NextDocWindow[fileType] = nextWindow;

        return fileName;
    }

    /// <summary>
    /// Returns the inner control of an existing tool window, or creates and shows one; unknown keys
    /// throw.
    /// </summary>
    public object GetDockableWindowInnerControl(string key)
    {
        return CreateDockableWindow(key, true);
    }

    /// <summary>
    /// A tool window whose title matches a registration key gets that key's registered Title; other
    /// windows keep their titles.
    /// </summary>
    public void SetDockableWindowTitles()
    {
        foreach (var window in DockManager.ToolWindows)
        {
            if (DockableWindows.ContainsKey(window.Title))
            {
                var props = DockableWindows[window.Title];
                window.Title = props.Title;
            }
        }
    }

    /// <summary>
    /// The key is validated on the caller's thread, and lookup or creation runs synchronously on
    /// the dock site's dispatcher. With useCurrentIfExists false, a new tool window is created even
    /// when one with the key exists. The result is the inner control, or null when an existing
    /// window isn't a ToolWindowHolder.
    /// </summary>
    private object CreateDockableWindow(string key, bool useCurrentIfExists,
            string attachToWindowKey = null)
    {
        if (!DockableWindows.ContainsKey(key))
        {
            throw new CPException(string.Format(Messages.DockableWindowP0WasNotFound.Text, key));
        }

        var properties = DockableWindows[key];

        object window = null;

        DockManager.Dispatcher.Invoke(() =>
        {
            if (useCurrentIfExists && DockManager.ToolWindows.Contains(key))
            {
                window = (DockManager.ToolWindows[key] as ToolWindowHolder)?.InnerControl;
            }
            else
            {
                window = CreateToolWindow(key, properties, attachToWindowKey);
            }
        });

        return window;
    }

    /// <summary>
    /// The foreach casts every main-menu item to MenuItemCommand, so the main menu must contain
    /// only such items. The flat CommandManager links are refreshed afterwards.
    /// </summary>
    private void RefreshEnabledDisabled()
    {
        foreach (MenuItemCommand menuItem in _BarManager.MainMenu.Items)
        {
            RefreshEnabledDisabled(menuItem);
        }

        RefreshEnabledDisabled(CommandManager.CommandLinks);
    }

    /// <summary>
    /// Refreshes the command and then the menu item. It recurses into children only when this item
    /// wraps a WPFBarCommand, so children of any other item are left as they are.
    /// </summary>
    private void RefreshEnabledDisabled(MenuItemCommand menuItem)
    {
        if (menuItem.UiCommand is WPFBarCommand command)
        {
            command.SetEnabled();
            command.SetChecked();

            menuItem.SetEnabled();
            menuItem.SetChecked();

            foreach (var item in menuItem.Items)
            {
                if (item is MenuItemCommand childItem)
                {
                    RefreshEnabledDisabled(childItem);
                }
            }
        }

    }

    /// <summary>
    /// Flattens the link tree first, then refreshes each link. While a link is handled,
    /// UsageTracker records every exception on this thread, and finally resets the marker to -1
    /// even when the link throws. Failures are isolated per link, so one bad command doesn't stop
    /// the others.
    /// </summary>
    public void RefreshEnabledDisabled(ISelmerelBarCommandLinkCollection commandLinks)
    {
        var linkList = GetDeepCommandLinkList(commandLinks);

        foreach (var link in linkList)
        {
            try
            {
                UsageTracker.RecordAllExceptionsForThread = Thread.CurrentThread.ManagedThreadId;

                if (link.CommandCore is IToolBarButton button)
                {
                    SetButtonProperties(button, link);
                }
                else if (link.CommandCore is IToolBarCommandControl buttonContainer)
                {
                    SetButtonOrUIElementProperties(buttonContainer, link);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                UsageTracker.RecordAllExceptionsForThread = -1;
            }
        }
    }

    /// <summary>
    /// Shallow overload for the docking library's own link collection: only top-level buttons, and
    /// only their enabled and checked state.
    /// </summary>
    public void RefreshEnabledDisabled(QuaneniaSoftware.UIStudio.Bar.BarCommandLinkCollection commandLinks)
    {
        foreach (var link in commandLinks)
        {
            if (link.CommandCore is IToolBarButton button)
            {
                button.SetEnabled();
                button.SetChecked();
            }
        }
    }

    /// <summary>
    /// Visibility comes from the button's own command or, for a wrapper without one, from the
    /// wrapped command. It is written both to the link and to the element's Visibility, using
    /// Collapsed for hidden so the element takes no space.
    /// </summary>
    private void SetButtonProperties(IToolBarButton button, ISelmerelBarCommandLink link)
    {
        button.SetEnabled();
        button.SetChecked();

        // Need to set this here , because when command gets invisible, its visibility should also be updated
        (button as WPFBarCommand)?.SetVisibility();

        UpdateSplitButtonsInnerList(link);

        if (button.Command != null)
        {
            link.Visible = button.Command.Visible;

            // Control the visibility of actual UI component
            var selmerelElement = button as ISelmerelBarCommand;
            if (selmerelElement != null)
            {
                selmerelElement.Visible = button.Command.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        else if (button is IIsBarCommandWrapper wrapper && wrapper.UiBarCommand != null && wrapper.UiBarCommand.Command != null)
        {
            link.Visible = wrapper.UiBarCommand.Command.Visible;

            // Control the visibility of actual UI component
            var selmerelElement = button as ISelmerelBarCommand;
            if (selmerelElement != null)
            {
                selmerelElement.Visible = wrapper.UiBarCommand.Command.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Applies only to split-button links. Every inner button link must wrap an IToolBarButton with
    /// a non-null Command, or the cast or dereference throws, and SetChecked/SetEnabled are called
    /// only when the command reports true.
    /// </summary>
    private void UpdateSplitButtonsInnerList(ISelmerelBarCommandLink link)
    {
        if (link is not ISelmerelBarSplitButtonLink splitButton)
        {
            return;
        }

        foreach (var item in splitButton.CommandLinks)
        {
            if (item is ISelmerelBarButtonLink menuButton)
            {
                IToolBarButton innerButton = (IToolBarButton)menuButton.CommandCore;
                if (innerButton.Command.Checked)
                {
                    innerButton.SetChecked();
                }

                if (innerButton.Command.Enabled)
                {
                    innerButton.SetEnabled();
                }
            }
        }
    }

    /// <summary>
    /// Controls that aren't buttons get only the enabled refresh and link visibility; there is no
    /// checked state or element visibility.
    /// </summary>
    private void SetButtonOrUIElementProperties(IToolBarCommandControl button, ISelmerelBarCommandLink link)
    {
        button.SetEnabled();

        if (button.Command != null)
        {
            link.Visible = button.Command.Visible;
        }

    }

    /// <summary>
    /// Forces every collected link on or off, regardless of what its command reports.
    /// </summary>
    public void SetEnabledDisabled(ISelmerelBarCommandLinkCollection commandLinks, bool enabled)
    {
        var linkList = GetDeepCommandLinkList(commandLinks);

        foreach (var link in linkList)
        {
            link.Enabled = enabled ? SelmerelDefaultableBoolean.True : SelmerelDefaultableBoolean.False;
        }
    }

    /// <summary>
    /// Each command's image and icon description are reset and the toolbar image is copied back
    /// onto the link. A failing link, including one whose core isn't an IToolBarButton, is skipped
    /// and the rest continue, with the thread's exception recording reset in finally.
    /// </summary>
    public void ResetImage(ISelmerelBarCommandLinkCollection commandLinks)
    {
        var linkList = GetDeepCommandLinkList(commandLinks);

        foreach (var link in linkList)
        {
            try
            {
                UsageTracker.RecordAllExceptionsForThread = Thread.CurrentThread.ManagedThreadId;

                var button = (IToolBarButton)link.CommandCore;

                if (button.Command != null)
                {
                    button.Command.ResetImage();
                    button.Command.ResetIconDescriptionOnDemand();

                    link.CommandCore.Image = (System.Windows.Media.ImageSource)button.Command.ToolbarImage;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                UsageTracker.RecordAllExceptionsForThread = -1;
            }
        }
    }

    #region GetDeepCommandLinkList

    /// <summary>
    /// Returns the links in the order they are met, each parent before its children.
    /// </summary>
    public List<ISelmerelBarCommandLink> GetDeepCommandLinkList(ISelmerelBarCommandLinkCollection commandLinks)
    {
        var list = new List<ISelmerelBarCommandLink>();

        GetDeepCommandLinkList(list, commandLinks);

        return list;
    }

    /// <summary>
    /// A core matching IToolBarCommandControl is handled by the first case even if it is also a
    /// button, and it is kept only when it has a command. A button with a command is kept as a leaf
    /// and not descended into. A command-less login-info or popup button is kept and its children
    /// are walked. Other command-less buttons are kept alone. For example, a popup without a
    /// command holding two buttons with commands yields three links: the popup, then the two
    /// buttons.
    /// </summary>
    private void GetDeepCommandLinkList(List<ISelmerelBarCommandLink> links, ISelmerelBarCommandLinkCollection commandLinks)
    {
        foreach (ISelmerelBarCommandLink link in commandLinks)
        {
            switch (link.CommandCore)
            {
                case IToolBarCommandControl buttonOrUiElement:
                    {
                        if (buttonOrUiElement.Command == null)
                        {
                            continue;
                        }

                        links.Add(link);
                        continue;
                    }

                case IToolBarButton button:
                    {
                        if (button.Command != null)
                        {
                            links.Add(link);
                            continue;
                        }

                        switch (button)
                        {
                            case WPFLoginInfoButtonCommand splitButton:
                                links.Add(link);
                                GetDeepCommandLinkList(links, splitButton.CommandLinks);
                                continue;

                            case WPFBarPopupButtonCommand popupButton:
                                links.Add(link);
                                GetDeepCommandLinkList(links, popupButton.CommandLinks);
                                continue;

                            default:
                                {
                                    if (button.Command == null)
                                    {
                                        links.Add(link);
                                        continue;
                                    }

                                    break;
                                }
                        }
                        break;
                    }
                default:
                    continue;
            }
        }
    }

    #endregion

    /// <summary>
    /// Creates a new link on every call to the command registered under that full name; unknown
    /// names throw a CPException.
    /// </summary>
    public ISelmerelBarCommandLink MakeLink(string fullCommandName)
    {
        if (!_BarManager.Commands.Contains(fullCommandName))
        {
            throw new CPException(string.Format(Messages.CommandP0NotFound.Text, fullCommandName));
        }

        return _BarManager.Commands[fullCommandName].CreateCommandLink();
    }

    /// <summary>
    /// Only dirty file documents are offered. True means closing can continue, either because
    /// nothing was dirty or because everything saved after the user confirmed. ShowDialog returns a
    /// nullable bool, so dismissing the dialog counts as not confirmed. The first save that throws
    /// is shown to the user and returns false, and the remaining documents are not saved.
    /// </summary>
    public bool SaveAllOpenDocuments()
    {
        var saveableDocs = new List<DocumentWindowFileWPF>();

        foreach (var window in DockManager.DocumentWindows)
        {
            var d = (window as DocumentWindowHolder).ContentControl as DocumentWindowFileWPF;
            if (d != null && d.IsDirty == true)
            {
                saveableDocs.Add(d);
            }
        }

        if (saveableDocs.Count == 0)
        {
            return true;
        }


        var form = new SaveAllConfimrationFormWPF
        {
            ItemsToSave = saveableDocs.ToArray()
        };

        var result = form.ShowDialog();

        if (result != true)
        {
            return false;
        }

        foreach (DocumentWindowFileWPF file in saveableDocs)
        {
            try
            {
                file.Save();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        return true;
    }



    /// <summary>
    /// Closes document windows from last to first, so indices still to be visited stay valid as
    /// windows leave the collection. The first window that refuses stops the loop and cancels form
    /// closing, but windows already closed stay closed. FormClosing is raised only after every
    /// document window has closed.
    /// </summary>
    public void FormClosingHandler(CancelEventArgs args)
    {
        var windows = DockManager.DocumentWindows;

        for (int i = (windows.Count - 1); i >= 0; i--)
        {
            var window = windows[i];
            var content = window.Content;

            if (window.Close() == false)
            {
                args.Cancel = true;
                return;
            }
        }

        RaiseFormClosingEvent(args);
    }

    public event EventHandler<CancelEventArgs> FormClosing;

    private void RaiseFormClosingEvent(CancelEventArgs args)
    {
        FormClosing?.Invoke(Form, args);
    }
    /// <summary>
    /// The inner control is fetched, or created on the UI dispatcher, from a thread-pool thread,
    /// and RefreshControl then runs there. The control must implement IGitBrowser, or the cast
    /// throws.
    /// </summary>
    public async Task RefreshGitBrowser(string dockWindowKey)
    {
        await Task.Run(() => ((IGitBrowser)this.GetDockableWindowInnerControl(dockWindowKey)).RefreshControl());
    }

    /// <summary>
    /// The first active tool window, or null. Callers of the state methods below must check
    /// FocusToolWindowIsValid first, because they dereference it without a check.
    /// </summary>
    private QuaneniaSoftware.Windows.Controls.Docking.ToolWindow FocusToolWindow
    {
        get
        {
            return DockManager.ToolWindows.FirstOrDefault(t => t.IsActive);
        }
    }

    /// <summary>
    /// The setter casts to WPFBarManager, so any other ISelmerelBarManager implementation throws
    /// InvalidCastException.
    /// </summary>
    public ISelmerelBarManager BarManager
    {
        get
        {
            return _BarManager;
        }
        set
        {
            _BarManager = (WPFBarManager)value;
        }
    }

    /// <summary>
    /// Closes the selected document only when it is a DocumentWindowBaseWPF that allows closing.
    /// </summary>
    public void CloseSelectedDocument(TabbedMdiWindowCloseReason user)
    {
        if (SelectedDocument is DocumentWindowBaseWPF window)
        {
            if (window.CanCloseWindow)
            {
                window.CloseHolder();
            }
        }
    }

    public bool FocusToolWindowIsValid()
    {
        return FocusToolWindow != null;
    }

    public void FocusToolWindowChangeState(ToolWindowState state)
    {
        FocusToolWindow.State = state.ToQuaneniaWPF();
    }

    public bool FocusToolWindowIsState(ToolWindowState state)
    {
        return FocusToolWindow.State == state.ToQuaneniaWPF();
    }

    public bool ToolWindowsContains(string key)
    {
        return DockManager.ToolWindows.Contains(key);
    }

    /// <summary>
    /// Iterates over a snapshot because closing removes entries from Documents. Documents that
    /// refuse closing, and holders whose content isn't a DocumentWindowBaseWPF, stay open.
    /// </summary>
    public void CloseAllActiveDocuments(bool v)
    {
        foreach (var window in DockManager.Documents.ToArray())
        {
            if (window is DocumentWindowHolder documentHolder)
            {
                var documentWindow = documentHolder.ContentControl as DocumentWindowBaseWPF;

                if (documentWindow != null && documentWindow.CanCloseWindow)
                {
                    documentHolder.Close();
                }
            }
        }
    }

    /// <summary>
    /// Same as closing all, except that the selected document is also kept open.
    /// </summary>
    public void CloseAllButSelectedActiveDocuments()
    {
        foreach (var window in DockManager.Documents.ToArray())
        {
            if (window is DocumentWindowHolder documentHolder)
            {
                var documentWindow = documentHolder.ContentControl as DocumentWindowBaseWPF;

                if (documentWindow != null && documentWindow != SelectedDocument && documentWindow.CanCloseWindow)
                {
                    documentHolder.Close();
                }
            }
        }
    }

    /// <summary>
    /// Closes the active tool window only when the docking library reports that it may be closed.
    /// </summary>
    public void HideFocusedToolWindow()
    {
        if (FocusToolWindow?.CanCloseResolved == true)
        {
            FocusToolWindow?.Close();
        }
    }

    public void AutoHideAll()
    {
        foreach (var window in DockManager.ToolWindows)
        {
            window.State = QuaneniaSoftware.Windows.Controls.Docking.DockingWindowState.AutoHide;
        }
    }

    /// <summary>
    /// Each Should… property forwards to the selected document and is false when no document is
    /// selected.
    /// </summary>
    public bool ShouldOpenFileByEnabledInSelectedDocument
    {
        get => SelectedDocument?.ShouldOpenFileByEnabledInSelectedDocument ?? false;
    }
    public bool ShouldCopyInSelectedDocument
    {
        get => SelectedDocument?.ShouldCopyInSelectedDocument ?? false;
    }
    public bool ShouldCutInSelectedDocument
    {
        get => SelectedDocument?.ShouldCutInSelectedDocument ?? false;
    }
    public bool ShouldPasteInSelectedDocument
    {
        get => SelectedDocument?.ShouldPasteInSelectedDocument ?? false;
    }
    /// <summary>
    /// Asks the selected document for its description of the context; returns null unless it is a
    /// DocumentWindowBaseWPF.
    /// </summary>
    public string DocumentWindowContextHandler(CpContextJson contextJson)
    {
        if (SelectedDocument is DocumentWindowBaseWPF documentWindow)
        {
            return documentWindow.GetDescription(contextJson);
        }

        return null;
    }

    /// <summary>
    /// Every open document is listed; openWindowsOnly filters only tool windows. Each tool window
    /// is paired with the properties registered under its current title, and the descriptor
    /// receives null when the title isn't a registered key.
    /// </summary>
    public WindowDescriptorCollection GetWindowDescriptors(bool openWindowsOnly = true)
    {
        var documents = DockManagerDocumentWindows.Select(doc => new DocumentWindowDescriptor(doc)).ToList();

        var toolWindows = DockManager.ToolWindows
            .Where(window => window.IsOpen || openWindowsOnly == false)
            .Select(window => new ToolWindowDescriptor(window,
                    DockableWindows.GetValueOrDefault(window.Title)))
            .Where(desc => desc is not null)
            .ToList();

        DockManager.Documents.ForEach(d => Console.WriteLine(d.Title));

        return new WindowDescriptorCollection(documents, toolWindows);
    }

    #endregion
}
