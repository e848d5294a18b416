/*
 * Lets the user browse the configured file connections and the local PC in a tree, view the
 * current folder's items in a list, and choose or type a path, which is published through
 * FilePathString and the OnFilePathChanged event. Setting FileContext or DesignerContext builds
 * the tree's top-level connection nodes. Selecting or expanding a node goes through RefreshValues,
 * which sets CurrentConnection, Provider, CurrentPath and CurrentNode together. CreateList then
 * lists the folder through the provider, and FilterList narrows it by the wildcard patterns in
 * FileTypeFilter before pushing the result into both pick controls and the file name combo.
 * Folder, rename, delete and clipboard operations all build their paths from this shared state, so
 * it must be current before they run. OkClicked makes the final choice of path when the dialog is
 * confirmed.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.BaseControls;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class FilePathBrowserControl : BaseUserControl
    {
        /// <summary>
        /// Connection of the root node above CurrentNode, taken from that root's Tag in
        /// RefreshValues; every provider call passes its Connection.
        /// </summary>
        private Selmerel.Transfer.CloudConnection CurrentConnection;

        /// <summary>
        /// Display text for the top-level local node that AddLocalNode adds.
        /// </summary>
        private readonly string STR_Local = Localizable.Strings.ThisPC;

        public string DirectoryDefaultTag = Localizable.Strings.GeneralDirectory;

        /// <summary>
        /// Provider obtained from CurrentConnection in RefreshValues; it is null until a node has
        /// been selected, and CreateList returns without listing while it is null.
        /// </summary>
        private Selmerel.Core.Files.IFSProvider Provider;
        
        /// <summary>
        /// Unfiltered listing of the current folder. It is cleared and refilled in place by
        /// CreateList and never replaced.
        /// </summary>
        private readonly List<FSItem> ItemList = new List<FSItem>();
        /// <summary>
        /// Subset of ItemList that passes FileTypeFilter. FilterList refills it, and it is what
        /// both pick controls and the file name combo are given.
        /// </summary>
        private readonly List<FSItem> FilteredList = new List<FSItem>();

        private IFileContext _FileContext;

        /// <summary>
        /// The tree is rebuilt only when a non-null context is assigned. Assigning null keeps the
        /// existing nodes.
        /// </summary>
        public IFileContext FileContext
        {
            get
            {
                return _FileContext;
            }
            set
            {
                _FileContext = value;
                if (_FileContext != null)
                {
                    FillTreeView();
                }
            }
        }

        public Selmerel.Core.FilePath FilePath
        {
            get; set;
        }

        /// <summary>
        /// Directory mode is held by the file pick control itself, and turning it on disables the
        /// type filter combo because type filtering does not apply when picking a folder.
        /// </summary>
        public bool IsDirectory
        {
            get
            {
                return fsFileProviderPickFileControl1.IsDirectory;
            }
            set
            {
                fsFileProviderPickFileControl1.IsDirectory = value;
                enumComboBoxFilter.Enabled = !value;
            }
        }

        /// <summary>
        /// Write-only: assigning a set of types rebuilds the filter combo's choices through
        /// PopulateFilterCombo.
        /// </summary>
        public FileTypes FileTypes { set { PopulateFilterCombo(value); } }

        public FileTypes DefaultFileType { get; set; }

        /// <summary>
        /// Write-only. The combo is set to the first FileTypeGroup, in enum order, whose bits
        /// include all the bits of the given type. If no group matches, the selection stays as it
        /// was.
        /// </summary>
        public FileTypes SelectedFileType
        {
            set
            {
                foreach (FileTypeGroup enumValue in EnumProcessor.GetAllValues(typeof(FileTypeGroup)))
                {
                    // Containment test by bitmask. For example, a group with bits 6 (binary 110)
                    // contains a type with bits 4 (binary 100), because 6 AND 4 equals 4.
                    if (((int)enumValue & (int)value) == (int)value)
                    {
                        enumComboBoxFilter.CurrentEnumValue = enumValue;
                        break;
                    }
                }
            }
        }

        private string _FilePathString;
        /// <summary>
        /// Plain wrapper over _FilePathString. RefreshFilePath writes the field directly, and
        /// OkClicked writes the final result through this setter.
        /// </summary>
        public string FilePathString
        {
            get { return _FilePathString; }
            set { _FilePathString = value; }
        }

        /// <summary>
        /// Provider-side folder of CurrentNode: the connection's RootPath followed by the node
        /// path. RefreshValues sets it.
        /// </summary>
        string CurrentPath { get; set; } = string.Empty;
        /// <summary>
        /// Wildcard patterns applied by FilterList. It stays null until the filter combo changes or
        /// the user types a pattern, and while it is null no filtering is done.
        /// </summary>
        string[] FileTypeFilter;

        public FileUsage FileUsage { get; set; }
        /// <summary>
        /// Set by any change of the file name combo's text and cleared when a file is picked in the
        /// list. OkClicked only treats the typed text as a tree node name when this is true.
        /// </summary>
        bool FileNameTyped = false;

        /// <summary>
        /// The Add Connection command needs both a document context and an open project.
        /// AddConnectionCommand checks this before opening the dialog.
        /// </summary>
        public bool ButtonAddConnectionEnabled => DesignerContext?.DocumentContext != null && IdeManager.Instance.ProjectController.CurrentProjectPath != null;
        
        private DesignerContext _DesignerContext;
        public DesignerContext DesignerContext
        {
            get
            {
                return _DesignerContext;
            }
            set
            {
                _DesignerContext = value;
                // The PolybaseExport action template hides the file list pane, which leaves only
                // the folder tree.
                if (_DesignerContext?.Action.TemplateType == FlowActionTemplateType.PolybaseExport)
                {
                    ToggleRightPane(false);
                }
                // Runs after the pane decision so that the cloud panel is activated with the
                // suppression flag set.
                InitStuff();
            }
        }

        private TreeNode _CurrentNode;
        /// <summary>
        /// The setter also moves the tree control's current node. For nodes below the top level it
        /// republishes the file path, using the node's FSItem, or null for a plain folder node.
        /// </summary>
        private TreeNode CurrentNode
        {
            get
            {
                return _CurrentNode;
            }
            set
            {
                _CurrentNode = value;
                if (_CurrentNode != null)
                {
                    fsFileProviderPickBucketControl1.CurrentNode = _CurrentNode;

                    // Contains checks only the top-level collection, so only connection roots skip
                    // the path refresh.
                    if (!fsFileProviderPickBucketControl1.treeView1.Nodes.Contains(_CurrentNode))
                    {
                        RefreshFilePath(_CurrentNode.Tag as FSItem);
                    }
                }
            }
        }

        public delegate void FilePathChanged();

        /// <summary>
        /// Raised by RefreshFilePath(string) each time the chosen path is recomputed.
        /// </summary>
        public event FilePathChanged OnFilePathChanged;

        /// <summary>
        /// While true, RefreshFilePath and the bucket select and expand handlers return at once.
        /// InitStuff sets it only for the duration of ActivatePanel.
        /// </summary>
        private bool _Refresh = false;

        /// <summary>
        /// Handlers are wired directly after InitializeComponent so that events raised by later
        /// setup steps are already received.
        /// </summary>
        public FilePathBrowserControl()
        {
            InitializeComponent();
            RegisterEvents();
            CurrentPath = string.Empty;

            // The toolbars and the stored list style are built only at run time, never inside the
            // designer.
            if (!DesignMode)
            {
                ImageList imageList = new ImageList();
                imageList.ImageSize = new Size(16, 16);
                imageList.Images.Add("Cloud", IconManager.GetImage(Localizable.Images.ServerDriveIcon));
                imageList.Images.Add(Localizable.Images.ThisPCIcon, IconManager.GetImage(Localizable.Images.ThisPCIcon));
                BuildToolbar();
                SetListStyle();
                BuildRightToolbar();
            }
            // this is probably not at its right place, but for this to work the listview needs to initialized
            fsFileProviderPickFileControl1.enable = true;

            // Each timer tick re-evaluates the toolbar commands' enabled state, so properties such
            // as BackButtonEnabled are polled rather than pushed.
            Timer.Tick += Timer_Tick;
            Timer.Start();
        }

        /// <summary>
        /// Asks the IDE manager to update the enabled state of every command link on both toolbars,
        /// then repaints the toolbars so the new state shows.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolbarLeft.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(toolbarRight.CommandLinks);
            toolbarLeft.Refresh();
            toolbarRight.Refresh();
        }

        private void RegisterEvents()
        {
            fsFileProviderPickFileControl1.OnFileSelected += FsFileProviderPickFileControl1_OnFileSelected;
            fsFileProviderPickFileControl1.OnItemDoubleClicked += FsFileProviderPickFileControl1_OnItemDoubleClicked;
            fsFileProviderPickFileControl1.OnCloudFileActionPerformed += FsFileProviderPickFileControl1_OnCloudFileActionPerformed;
            fsFileProviderPickFileControl1.OnItemRenamed += FsFileProviderPickFileControl1_OnItemRenamed;

            fsFileProviderPickBucketControl1.OnCreateFolder += OnCreateFolderClicked;
            fsFileProviderPickBucketControl1.OnBucketSelected += FsFileProviderPickBucketControl1_OnBucketSelected;
            fsFileProviderPickBucketControl1.OnBucketExpanded += FsFileProviderPickBucketControl1_OnBucketExpanded;
            fsFileProviderPickBucketControl1.OnNodeRenamed += FsFileProviderPickBucketControl1_OnNodeRenamed;
            fsFileProviderPickBucketControl1.OnCanRename += FsFileProviderPickBucketControl1_OnCanRename;
            fsFileProviderPickBucketControl1.OnCloudFileActionPerformed += FsFileProviderPickBucketControl1_OnCloudFileActionPerformed;
            fsFileProviderPickBucketControl1.OnDeleteConnection += FsFileProviderPickBucketControl1_OnDeleteConnection;
            fsFileProviderPickBucketControl1.OnRefreshClicked += RefreshFolder;

            recentCloudPathControl1.OnFilePathChanged += RecentCloudPathControl1_OnFilePathChanged;
        }

        /// <summary>
        /// Reads the user setting "FilePathBrowserDefaultIconShape" and maps that description onto
        /// a ListView View value for the file pane.
        /// </summary>
        private void SetListStyle()
        {
            fsFileProviderPickFileControl1.ListStyle =
                (View)EnumProcessor.GetValueForDescription(typeof(View), JaldaLinContext.UserContext.Retrieve("FilePathBrowserDefaultIconShape"));
        }

        private void BuildToolbar()
        {
            var gen = new FilePathBrowserToolBarBuilder();
            gen.BuildLeftToolbar(toolbarLeft, this);
        }

        private void BuildRightToolbar()
        {
            var gen = new FilePathBrowserToolBarBuilder();
            gen.BuildRightToolbar(toolbarRight, this);
        }

        /// <summary>
        /// Builds the filter combo's list from the file types that were passed in. A group is
        /// offered when any requested type, other than None, has all of its bits inside that group.
        /// Each group is added only once.
        /// </summary>
        private void PopulateFilterCombo(FileTypes fileTypes)
        {
            var _fileGroups = Enum.GetValues(typeof(FileTypeGroup));
            var _fileType = Enum.GetValues(typeof(FileTypes));
            var filter = new List<object>() { };
            
            foreach (FileTypes fileType in _fileType)
            {
                foreach (FileTypeGroup fileGroup in _fileGroups)
                {
                    if (((int)fileType & (int)fileGroup) == (int)fileType && ((fileTypes & fileType) == fileType) && (fileType != FileTypes.None))
                    {
                        if (filter.Contains(fileGroup) == false)
                        {
                            filter.Add(fileGroup);
                            // DefaultFileType is overwritten each time a new group is added, so it
                            // ends up as the default of the last group added in enum iteration
                            // order. Groups without a mapping leave it unchanged.
                            DefaultFileType = GetDefaultFileType(fileGroup);
                        }
                    }
                }
            }

            // All is always offered, even when no requested type matched any group.
            if (!filter.Contains(FileTypeGroup.All))
            {
                filter.Add(FileTypeGroup.All);
            }

            enumComboBoxFilter.EnumType = typeof(FileTypeGroup);
            enumComboBoxFilter.EnumFilter = filter;
            // The combo always starts on All, whatever groups were added.
            enumComboBoxFilter.CurrentEnumValue = FileTypeGroup.All;
        }

        /// <summary>
        /// Maps a filter group to the file type used when a typed name has no extension. Unmapped
        /// groups return the current DefaultFileType, so they leave it unchanged.
        /// </summary>
        private FileTypes GetDefaultFileType(FileTypeGroup fileTypeGroup)
        {
            switch (fileTypeGroup)
            {
                case FileTypeGroup.Csv:
                    return FileTypes.Csv;
                case FileTypeGroup.Database:
                    return FileTypes.SelmerelODBCDataProvider;
                case FileTypeGroup.Excel:
                    return FileTypes.Xls;
                case FileTypeGroup.Json:
                    return FileTypes.Json;
                case FileTypeGroup.Xml:
                    return FileTypes.Xml;
                default:
                    return DefaultFileType;
            }
        }

        /// <summary>
        /// Puts a cp: path for each item on the clipboard together with the action. The list is
        /// stored under a format named after CloudClipboardObject's full type name, and
        /// PerformPaste reads it back under that same name. The isLocal flag is chosen from the
        /// current connection's type.
        /// </summary>
        private void PerformCutOrCopy(List<FSItem> items, CloudFileActions action, bool appendItemName = true)
        {
            List<CloudClipboardObject> itemsList = new List<CloudClipboardObject>();
            foreach (FSItem fsItem in items)
            {
                itemsList.Add(new CloudClipboardObject()
                {
                    FullPath = CurrentConnection.Connection is Selmerel.Core.Files.FSConnectionLocal ? BuildCloudCPPath(fsItem, appendItemName, isLocal: true) : BuildCloudCPPath(fsItem, appendItemName),
                    fsAction = action
                });
            }
            // Replaces any earlier clipboard content with this list.
            System.Windows.Forms.Clipboard.SetData(typeof(CloudClipboardObject).FullName, itemsList);
        }

        /// <summary>
        /// Deletes tree nodes recursively. Each node's path is its tree path below the root,
        /// prefixed with the connection RootPath, and the node is treated as a directory when its
        /// Tag is a directory FSItem. A failure is shown and the loop goes on to the next node.
        /// </summary>
        private void PerformDelete(List<TreeNode> nodes)
        {
            foreach (TreeNode node in nodes)
            {
                try
                {
                    // Top-level connection nodes hold a CloudConnection Tag rather than an FSItem,
                    // so the directory flag is false for them.
                    Provider.Delete(CurrentConnection.Connection, CloudPath.Join((node.Tag is FSItem fsItem && fsItem.IsDirectory), CurrentConnection.WebInfo.RootPath, GetPathWithoutRoot(node.FullPath)), recursive: true);
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex, Localizable.Strings.ErrorDeletingTheFile);
                }
                finally
                {
                    // The current node's parent, or null at the top level; RefreshValues then
                    // makes it the new CurrentNode.
                    var m = CurrentNode.Parent != null ? CurrentNode.Parent : null;
                    RefreshValues(FilePath.GetDirectoryName(CurrentPath.EndsWith(CloudConstants.BackSlashString) ? CurrentPath.Substring(0, CurrentPath.Length - 1) : CurrentPath, true), m);
                }
            }
            RefreshNodeAndFileList();
        }

        /// <summary>
        /// Deletes list items that sit in CurrentNode's folder. The first failure ends the loop, so
        /// later items are not deleted, and the list is reloaded whether the deletes succeed or
        /// fail.
        /// </summary>
        private void PerformDelete(List<FSItem> items)
        {
            try
            {
                foreach (FSItem item in items)
                {
                    Provider.Delete(CurrentConnection.Connection, CloudPath.Join(item.IsDirectory, CurrentConnection.WebInfo.RootPath, GetPathWithoutRoot(CurrentNode.FullPath), item.Name), recursive: true);
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex, Localizable.Strings.ErrorDeletingTheFile);
            }
            finally
            {
                RefreshNodeAndFileList();
            }
        }

        /// <summary>
        /// Activates the cloud panel while the suppression flag is set, then clears the flag.
        /// </summary>
        private void InitStuff()
        {
            _Refresh = true;
            ActivatePanel();
            _Refresh = false;
        }

        /// <summary>
        /// DesignerContext takes precedence over FileContext. Its document context is cast to the
        /// dataflow FileContext to get the connections. When both contexts are null, an exception
        /// is thrown, which FillTreeView catches and shows.
        /// </summary>
        private IDictionary<string, FtpConnectInfo> GetConnectionList()
        {
            if (DesignerContext == null && FileContext == null)
            {
                throw new Exception(Localizable.Strings.FileContextIsNull);
            }

            if (DesignerContext != null)
            {
                return ((Selmerel.Transfer.Dataflow.FileContext)DesignerContext.DocumentContext)?.FileConnections;
            }

            return FileContext.FileConnections;
        }

        /// <summary>
        /// Rebuilds the tree from scratch inside BeginUpdate and EndUpdate. Each connection gets a
        /// root node, and the local PC node is always added last and selected. The first listing is
        /// then loaded for that selection.
        /// </summary>
        private void FillTreeView()
        {
            fsFileProviderPickBucketControl1.treeView1.BeginUpdate();
            fsFileProviderPickBucketControl1.treeView1.Nodes.Clear();

            try
            {
                foreach (KeyValuePair<string, FtpConnectInfo> pair in GetConnectionList())
                {
                    // The label shows the connection key followed by the provider type in
                    // parentheses, for example "Archive (AmazonS3)".
                    string name = pair.Key + " (" + pair.Value.ProviderType.ToString() + ")";

                    // The node's key is the connection's shared connection name, while its
                    // displayed text is the label built above.
                    var newNode = fsFileProviderPickBucketControl1.treeView1.Nodes.Add(pair.Value.sharedConnectionName, name, "Cloud", "Cloud");
                    // A placeholder child gives the node an expand marker before its real children
                    // have been loaded.
                    newNode.Nodes.Add(new LocLiterals().PlaceHolderForLoading);

                    var connectionList = new Selmerel.Transfer.CloudConnection()
                    {
                        WebInfo = pair.Value,
                        SharedConnectionName = pair.Key
                    };

                    newNode.Tag = connectionList;
                    // The image key is used both as the ImageList key and as the icon name looked
                    // up in IconManager.
                    var key = GetImageKey(pair.Value.ProviderType);
                    fsFileProviderPickBucketControl1.treeView1.ImageList.Images.Add(key,
                        IconManager.GetImage(key));
                    newNode.ImageKey = key;
                    newNode.SelectedImageKey = key;
                }
                AddServerNode();
                
            }
            catch (Exception ex)
            {
                InfoBox.ShowMessage(ex.Message);
                // After an error the finally block still adds the local node and ends the update,
                // but this return skips selecting a node and loading its listing.
                return;
            }
            finally
            {
                // Runs on both success and failure, so the local PC node is present even when the
                // connection list could not be read.
                AddLocalNode();
                fsFileProviderPickBucketControl1.treeView1.EndUpdate();
            }

            // The selected node is the local node selected in AddLocalNode, so the first listing
            // loads from the local PC.
            CurrentNode = fsFileProviderPickBucketControl1.treeView1.SelectedNode;
            RefreshValues(GetPathWithoutRoot(CurrentNode?.FullPath), fsFileProviderPickBucketControl1.treeView1.SelectedNode);
        }

        /// <summary>
        /// The local root gets a CloudConnection whose WebInfo names the Local provider type and
        /// the shared connection name "LOCAL", plus a loading placeholder child.
        /// </summary>
        private void AddLocalNode()
        {
            //Local PC
            var localconnection = fsFileProviderPickBucketControl1.treeView1.Nodes.Add("This PC", STR_Local, Localizable.Images.ThisPCIcon, Localizable.Images.ThisPCIcon);
            localconnection.Tag = new Transfer.CloudConnection() { WebInfo = new FtpConnectInfo { ProviderType = FSProviderType.Local, sharedConnectionName = "LOCAL" } };
            localconnection.Nodes.Add(new LocLiterals().PlaceHolderForLoading);

            fsFileProviderPickBucketControl1.treeView1.SelectedNode = localconnection;
        }

        private void AddServerNode()
        {
        }


        /// <summary>
        /// Chooses the icon key for a provider type; any type without a case uses the "Cloud" key.
        /// </summary>
        private string GetImageKey(FSProviderType providerType)
        {
            switch (providerType)
            {
                case FSProviderType.AmazonS3:
                    return Localizable.Images.AmazonS3;
                case FSProviderType.Azure:
                    return Localizable.Images.Azure;
                case FSProviderType.Box:
                    return "BoxIcon";
                case FSProviderType.Dropbox:
                    return "DropboxIcon";
                case FSProviderType.GoogleDrive:
                    return "GoogleDriveIcon";
                case FSProviderType.OneDrive:
                    return "OneDriveIcon";
                case FSProviderType.Local:
                    return Localizable.Images.ThisPCIcon;
                case FSProviderType.TransferServer:
                    return Localizable.Images.ServerDriveIcon;
                default:
                    return "Cloud";
            }
        }

        /// <summary>
        /// Asks for a new folder name under the current node and creates that folder through the
        /// provider. An empty or all-blank name cancels. Errors are shown to the user, and the
        /// cursor is reset on every exit path.
        /// </summary>
        private void CreateFolder()
        {
            if (CurrentNode == null)
            {
                return;
            }

            string str = FormNewFolder.execute(CurrentNode.FullPath + CloudConstants.BackSlashString);

            if (string.IsNullOrEmpty(str.Trim()))
            {
                Cursor = Cursors.Default;
                return;
            }

            try
            {
                string currentPath = GetPathWithoutRoot(CurrentNode.FullPath);
                // A node path such as "\C:\Data" on a local drive has a drive letter: after the
                // leading character is dropped it becomes "C:\Data" and is used without RootPath.
                // All other paths are prefixed with the connection RootPath.
                if (currentPath.Length > 2 && currentPath.StartsWith(CloudConstants.BackSlashString) && currentPath[2] == ':')
                {
                    currentPath = currentPath.Substring(1);
                    Provider.CreateFolder(CurrentConnection.Connection, CloudPath.Join(currentPath, str));
                }
                else
                {
                    Provider.CreateFolder(CurrentConnection.Connection, CloudPath.Join(CurrentConnection.WebInfo.RootPath, currentPath, str));
                }
            }
            catch (Exception exc)
            {
                Cursor = Cursors.Default;
                InfoBox.ShowError(exc);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Central state update: takes the connection and provider from the root of the given node,
        /// builds CurrentPath, and assigns CurrentNode, whose setter may republish the file path.
        /// When the node is null, only CurrentNode is changed, and it is set to null.
        /// </summary>
        private void RefreshValues(string currentPath, TreeNode currentNode)
        {
            if (currentNode != null)
            {
                CurrentConnection = (GetNodeRoot(currentNode).Tag as CloudConnection);
                Provider = CurrentConnection?.GetProvider();
                // An empty relative path stands for the connection root, so the separator is used
                // instead, giving RootPath followed by the separator.
                CurrentPath = CurrentConnection?.WebInfo.RootPath + (currentPath == string.Empty ? CloudConstants.BackSlashString : currentPath);
                // Paths other than the root are joined with the directory flag set, so CurrentPath
                // is in directory form.
                if (!CloudHelper.IsRoot(CurrentPath))
                    CurrentPath = CloudPath.Join(true, CurrentPath);
            }
            CurrentNode = currentNode;
        }

        /// <summary>
        /// Adds a trailing backslash unless CloudHelper already sees the path as a directory.
        /// </summary>
        private string AppendSlash(string path)
        {
            if (!CloudHelper.IsDirectory(path))
                path += "\\";
            return path;
        }

        /// <summary>
        /// Drops the first segment, which is the connection node's text, and prefixes every
        /// remaining segment with the separator. For example "This PC\C:\Data" splits into three
        /// parts and gives "\C:\Data". A root-only path gives the empty string, and null stays
        /// null.
        /// </summary>
        private string GetPathWithoutRoot(string path)
        {
            if (path == null) return null;
            string str = string.Empty;
            string[] split = path.Split('\\');
            for (int i = 1; i < split.Length; i++)
            {
                str = str + CloudConstants.BackSlashString;
                str = str + split[i];
            }
            return str;
        }

        /// <summary>
        /// Reloads the folder from the provider, then refilters it and pushes the result to the
        /// controls; the order matters because the filter reads ItemList.
        /// </summary>
        private void RefreshNodeAndFileList()
        {
            CreateList();
            CreateAndSetFilteredList();
        }

        /// <summary>
        /// Both pick controls receive FilteredList, and the file name combo is refilled from it as
        /// well.
        /// </summary>
        private void CreateAndSetFilteredList()
        {
            FilterList();

            fsFileProviderPickBucketControl1.ItemList = FilteredList;
            fsFileProviderPickFileControl1.ItemList = FilteredList;
            UpdateFilePathCombo();
        }

        /// <summary>
        /// Keeps an item when its lowercased name matches any pattern, and directories are always
        /// kept so the user can still navigate. Each item is added at most once.
        /// </summary>
        public void FilterList()
        {
            // With no patterns set, FilteredList keeps its previous contents.
            if (FileTypeFilter == null) return;

            FilteredList.Clear();
            foreach (FSItem fsItem in ItemList)
            {
                foreach (string type in FileTypeFilter)
                {
                    if (fsItem.Name.ToLower().MatchesWildcard(type) || fsItem.IsDirectory)
                    {
                        FilteredList.Add(fsItem);
                        break;
                    }
                }
            }

            // Autocomplete for the file name combo draws on its own items, which
            // UpdateFilePathCombo fills afterwards.
            comboBoxFilePath.AutoCompleteSource = AutoCompleteSource.ListItems;
        }

        /// <summary>
        /// Only files go into the file name combo, so its suggestions never include folders.
        /// </summary>
        private void UpdateFilePathCombo()
        {
            comboBoxFilePath.Items.Clear();

            foreach (FSItem item in FilteredList)
            {
                if (!item.IsDirectory)
                    comboBoxFilePath.Items.Add(item);
            }
        }

        /// <summary>
        /// Lists CurrentPath through Provider with the pattern "*". It does nothing unless the
        /// node, path, connection and provider are all set, and in that case ItemList keeps its old
        /// contents.
        /// </summary>
        private void CreateList()
        {
            if (CurrentNode == null || 
                String.IsNullOrEmpty(CurrentPath) ||
                CurrentConnection == null ||
                Provider == null)
            {
                return;
            }
                
            try
            { 
                Cursor.Current = Cursors.WaitCursor;
            
                // The list is cleared only after the guard, so a listing error can leave it partly
                // filled.
                ItemList.Clear();
                var listOptions = new ListOptions(CurrentPath, "*");

                foreach (FSItem item in Provider.GetList(CurrentConnection.Connection, listOptions))
                {
                    // Entries whose names start with "$" are left out of the listing.
                    if (!item.Name.StartsWith("$"))
                        ItemList.Add(item);
                }
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(exception);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Hides the local panel, fills the control with the cloud panel, and enables the folder
        /// tree.
        /// </summary>
        private void ActivatePanel()
        {
            panelLocal.Visible = false;
            panelCloud.Visible = true;
            panelCloud.Dock = DockStyle.Fill;
            fsFileProviderPickBucketControl1.treeView1.Enabled = true;
        }

        /// <summary>
        /// Follows Parent links up to the top-level node, whose Tag holds the connection's
        /// CloudConnection.
        /// </summary>
        private TreeNode GetNodeRoot(TreeNode node)
        {
            if (node.Parent == null) 
                return node;
            return GetNodeRoot(node.Parent);
        }

        /// <summary>
        /// Returns the first direct child of CurrentNode whose Text equals the name exactly, or
        /// null when none matches, for example when the children have not been loaded yet.
        /// </summary>
        private TreeNode GetNodeFromChildren(string nodeName)
        {
            foreach(TreeNode node in CurrentNode.Nodes)
            {
                if (node.Text == nodeName) 
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Builds the chosen item's cp: path: "cp:\", then the shared connection name and RootPath
        /// (or "LOCAL" when there is no shared name), then the node path, and the file name for
        /// files. The string overload then publishes it.
        /// </summary>
        private void RefreshFilePath(FSItem item)
        {
            if (_Refresh) 
                return;

            Cursor.Current = Cursors.WaitCursor;
            // This "cp:\" prefix is four characters long, which the string overload relies on when
            // it looks for "LOCAL".
            string path = "cp:\\";
            if (!string.IsNullOrEmpty(CurrentConnection?.SharedConnectionName))
            {
                path = CloudPath.Join(path, CurrentConnection.SharedConnectionName);

                path = CloudPath.Join(path, CurrentConnection.WebInfo.RootPath ?? string.Empty);
            }
            else
                path = CloudPath.Join(path, "LOCAL");

            // A null item or a folder is joined in directory form without a file name, so the path
            // points at the folder itself.
            if (item == null)
                path = CloudPath.Join(true, path, GetPathWithoutRoot(CurrentNode.FullPath));
            else
                path = CloudPath.Join(item.IsDirectory, path, GetPathWithoutRoot(CurrentNode.FullPath), 
                    item.IsDirectory ? string.Empty : item.Name);


            Cursor.Current = Cursors.Default;

            // One leading separator is removed from the joined path.
            if (path.StartsWith(CloudConstants.BackSlashString))
                path = path.Substring(1);

            RefreshFilePath(path);
        }

        /// <summary>
        /// Same layout as RefreshFilePath, but without a "LOCAL" segment, with an optional item
        /// name, and returned rather than published. Clipboard and paste paths use it. The path
        /// always comes from CurrentNode, not from the item's own position.
        /// </summary>
        private string BuildCloudCPPath(FSItem item, bool appendItemName, bool isLocal = false)
        {
            string path = "cp:\\";
            if (!string.IsNullOrEmpty(CurrentConnection?.SharedConnectionName))
            {
                path = CloudPath.Join(path, CurrentConnection.SharedConnectionName);

                path = CloudPath.Join(path, CurrentConnection.WebInfo.RootPath ?? string.Empty);
            }

            // Without an item, the result is the current folder in directory form, which is what
            // PerformPaste uses as the paste target.
            if (item == null)
                path = CloudPath.Join(true, path, GetPathWithoutRoot(CurrentNode.FullPath));
            else
                path = CloudPath.Join(item.IsDirectory, path, GetPathWithoutRoot(CurrentNode.FullPath), 
                    appendItemName ? CloudConstants.BackSlashString + item.Name: string.Empty);

            return path;
        }

        /// <summary>
        /// Publishes a path: stores it in the backing field, shows only its file name part in the
        /// combo, and raises OnFilePathChanged.
        /// </summary>
        private void RefreshFilePath(string path)
        {
            // Local paths look like "cp:\LOCAL" followed by a separator. The four characters of
            // "cp:\", the five of "LOCAL" and one separator make ten characters, which are skipped
            // before the rest is turned into a UNC path.
            if (path.Length > 4 && path.Substring(4).StartsWith("LOCAL"))
            {
                //this is the local machine
                path = ConvertToUNC(path.Substring(10));
            }

            _FilePathString = path ?? string.Empty;
            // Setting the combo's text raises its TextChanged event, which marks the name as
            // typed.
            comboBoxFilePath.Text = FilePath.GetFileName(_FilePathString);
            if (OnFilePathChanged != null)
            {
                OnFilePathChanged();
            }
        }

        /// <summary>
        /// Turns a local path into its UNC form by way of FilePath.
        /// </summary>
        string ConvertToUNC(string path)
        {
            FilePath filePath = new FilePath(path, true);
            return filePath.UncPath;
        }

        /// <summary>
        /// Public entry point for the toolbar's refresh command.
        /// </summary>
        public void RefreshCommand()
        {
            RefreshFolder();
        }

        /// <summary>
        /// Reloads the current folder's listing and republishes the path of the current node. A
        /// connection root has no FSItem, so its path is built in directory form.
        /// </summary>
        private void RefreshFolder()
        {   
            if (CurrentNode == null)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            RefreshNodeAndFileList();
            RefreshFilePath((CurrentNode?.Tag as FSItem));
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Passes the current collapsed state, so each call flips the file pane between shown and
        /// hidden.
        /// </summary>
        public void RightPaneToggleCommand()
        {
            ToggleRightPane(enable: splitContainer.Panel2Collapsed);
        }

        /// <summary>
        /// The file control's enable flag follows the pane's visibility, so a hidden pane is also
        /// disabled.
        /// </summary>
        private void ToggleRightPane(bool enable)
        {
            splitContainer.Panel2Collapsed = !enable;
            fsFileProviderPickFileControl1.enable = splitContainer.Panel2.Visible;
        }

        /// <summary>
        /// Public toolbar command: creates a folder and then reloads the listing so the new folder
        /// appears.
        /// </summary>
        public void CreateFolderCommand()
        {
            CreateFolder();
            RefreshNodeAndFileList();
        }

        private void comboBoxFilePath_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshFilePath(comboBoxFilePath.SelectedItem as FSItem);
        }

        /// <summary>
        /// A filter that includes the All bit lists everything with "*". Any other filter value is
        /// cast to FileTypes and its wildcard string is split on ";" into separate patterns, for
        /// example "*.csv;*.txt" into two.
        /// </summary>
        private void enumComboBoxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((FileTypeGroup)enumComboBoxFilter.CurrentEnumValue & FileTypeGroup.All) == FileTypeGroup.All)
            {
                FileTypeFilter = new string[] { "*" };
            }
            else
            {
                FileTypeFilter = ((FileTypes)enumComboBoxFilter.CurrentEnumValue).GetWildCardString().Split(';');
            }

            CreateAndSetFilteredList();
        }

        /// <summary>
        /// Any change to the text, whether typed or set from code, counts as typed.
        /// </summary>
        private void comboBoxFilePath_TextChanged(object sender, EventArgs e)
        {
            FileNameTyped = true;
        }
        
        /// <summary>
        /// Public toolbar command. It shows an error and stops when no project or document context
        /// is present.
        /// </summary>
        public void AddConnectionCommand()
        {
            if (!ButtonAddConnectionEnabled)
            {
                InfoBox.ShowError(Localizable.Messages.ToCreateANewCloudConnectionAProjectShouldBeOpen.Text);
                return;
            }

            AddWebConnection();
        }

        private void AddWebConnection()
        {
            AddSharedConnection();
        }

        /// <summary>
        /// Opens the add connection dialog modally with FileContext, then rebuilds the tree
        /// whatever the dialog's result.
        /// </summary>
        private void AddSharedConnection()
        {
            FormAddSharedActionCloudConnection formAdd = new FormAddSharedActionCloudConnection(FileContext);
            formAdd.ShowDialog();
            FillTreeView();
        } 

        public void UpdateListStyle(View view)
        {
            fsFileProviderPickFileControl1.ListStyle = view;
        }

        private void OnCreateFolderClicked()
        {
            CreateFolder();
            RefreshNodeAndFileList();
        }

        /// <summary>
        /// Empty recent paths are ignored. Otherwise the full recent path goes into the combo, not
        /// just its file name.
        /// </summary>
        private void RecentCloudPathControl1_OnFilePathChanged()
        {
            if (string.IsNullOrEmpty(recentCloudPathControl1.FilePathString))
            {
                return;
            }

            // This text change also marks the name as typed.
            comboBoxFilePath.Text = recentCloudPathControl1.FilePathString;
        }

        /// <summary>
        /// A file picked in the list clears the typed flag and publishes the file's path.
        /// </summary>
        private void FsFileProviderPickFileControl1_OnFileSelected(FSItem item)
        {
            FileNameTyped = false;
            RefreshFilePath(item);
        }

        /// <summary>
        /// Public so that OkClicked can reuse it. A folder opens the matching child tree node, and
        /// a file is published and closes the parent form with an OK result.
        /// </summary>
        public void FsFileProviderPickFileControl1_OnItemDoubleClicked(FSItem item)
        {
            if (item == null)
            {
                return;
            }

            if (item.IsDirectory)
            {
                // The new relative path is the current node path plus the folder name, and the
                // tree node is looked up among CurrentNode's children by that same name.
                RefreshValues(CloudPath.Join(item.IsDirectory, GetPathWithoutRoot(CurrentNode.FullPath), item.Name),
                    GetNodeFromChildren(item.Name));
                CurrentNode.Expand();
            }
            else
            {
                RefreshFilePath(item);
                ParentForm.DialogResult = DialogResult.OK;
                ParentForm.Close();
            }
        }

        /// <summary>
        /// Renaming is refused for nodes under Azure and AmazonS3 connections and allowed for every
        /// other provider type.
        /// </summary>
        private bool FsFileProviderPickBucketControl1_OnCanRename(TreeNode n)
        {
            var rootPath = GetNodeRoot(n);
            var provider = ((CloudConnection)rootPath.Tag).WebInfo.ProviderType;

            return provider != FSProviderType.Azure && provider != FSProviderType.AmazonS3;
        }

        /// <summary>
        /// Moves to the parent node and reloads its listing. At a top-level node it does nothing.
        /// </summary>
        public void FsFileProviderPickFileControl1_OnBackButtonClicked()
        {
            TreeNode target;
            if (CurrentNode.Parent != null)
                target = CurrentNode.Parent;
            else
                return;

            RefreshValues(GetPathWithoutRoot(target.FullPath), target);
            RefreshNodeAndFileList();
        }

        /// <summary>
        /// After a connection is deleted the whole tree is rebuilt from the connection list.
        /// </summary>
        private void FsFileProviderPickBucketControl1_OnDeleteConnection(TreeNode node)
        {
            FillTreeView();
        }

        /// <summary>
        /// Renames an item in the current folder. An empty label is ignored, a label containing
        /// either slash is rejected, and provider errors are rethrown as a plain Exception that
        /// carries only the message.
        /// </summary>
        private void FsFileProviderPickFileControl1_OnItemRenamed(FSItem item, string newLabel)
        {
            if (string.IsNullOrEmpty(newLabel))
            {
                return;
            }

            if (newLabel.Contains(CloudConstants.ForwardSlashString) ||
                newLabel.Contains(CloudConstants.BackSlashString))
            {
                throw new Exception(Localizable.Strings.PleaseEnterValidCharacters);
            }
            
            try
            {
                // Old and new paths differ only in the last segment, and both are built with the
                // item's directory flag.
                var oldFullPath = CloudPath.Join(item.IsDirectory, CurrentConnection?.WebInfo.RootPath, GetPathWithoutRoot(CurrentNode.FullPath), item.Name);
                var newFullPath = CloudPath.Join(item.IsDirectory, CurrentConnection?.WebInfo.RootPath, GetPathWithoutRoot(CurrentNode.FullPath), newLabel);
                Provider.Rename(CurrentConnection.Connection, oldFullPath, newFullPath);
                Cursor.Current = Cursors.WaitCursor;
                RefreshNodeAndFileList();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Dispatches list actions. Copy and Cut fill the clipboard, Paste pastes into the current
        /// folder, and Delete deletes the items. Other actions do nothing, and any errors are shown
        /// to the user.
        /// </summary>
        private void FsFileProviderPickFileControl1_OnCloudFileActionPerformed(List<FSItem> items, CloudFileActions action)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                switch (action)
                {
                    case CloudFileActions.Copy:
                        PerformCutOrCopy(items, action);
                        break;
                    case CloudFileActions.Cut:
                        PerformCutOrCopy(items, action);
                        break;
                    case CloudFileActions.Paste:
                        PerformPaste();
                        break;
                    case CloudFileActions.Delete:
                        PerformDelete(items);
                        break;
                }
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Tree version of the action dispatch. Copy and Cut pass false so no item name is
        /// appended. Unknown actions throw, which the catch below turns into an error message.
        /// </summary>
        private void FsFileProviderPickBucketControl1_OnCloudFileActionPerformed(List<TreeNode> nodes, CloudFileActions action)
        {
            UseWaitCursor = true;
            try
            {
                switch (action)
                {
                    case CloudFileActions.Copy:
                        List<FSItem> itemsCopy = new List<FSItem>();
                        foreach (TreeNode n in nodes)
                        {
                            // Top-level connection nodes carry a CloudConnection Tag, so they add
                            // null here.
                            itemsCopy.Add(n.Tag as FSItem);
                        }
                        PerformCutOrCopy(itemsCopy, action, false);
                        break;
                    case CloudFileActions.Cut:
                        List<FSItem> itemsCut = new List<FSItem>();
                        foreach (TreeNode n in nodes)
                        {
                            itemsCut.Add(n.Tag as FSItem);
                        }
                        PerformCutOrCopy(itemsCut, action, false);
                        break;
                    case CloudFileActions.Paste:
                        PerformPaste();
                        break;
                    case CloudFileActions.Delete:
                        PerformDelete(nodes);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(action), action, null);
                }
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
            finally
            {
                UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Reads the list stored by PerformCutOrCopy and pastes it into the current folder through
        /// CloudActionProcessor with FileContext. The listing is reloaded afterwards.
        /// </summary>
        private void PerformPaste()
        {
            List<CloudClipboardObject> itemList = (List<CloudClipboardObject>)System.Windows.Forms.Clipboard.GetData(typeof(CloudClipboardObject).FullName);
            // A cut is decided by the first entry only. When it is a cut, the clipboard is cleared
            // so the same items cannot be pasted a second time.
            if (itemList != null && itemList.Count > 0)
                if (itemList[0].fsAction == CloudFileActions.Cut)
                {
                    Clipboard.Clear();
                };

            CloudActionProcessor processor = new CloudActionProcessor(itemList, FileContext);

            // For local connections the paste target is built with the local flag set.
            if (CurrentConnection.Connection.ConnectInfo.ProviderType == FSProviderType.Local)
            {
                processor.Paste(BuildCloudCPPath(null, false, true));
            }
            else
                processor.Paste(BuildCloudCPPath(null, false));
            RefreshNodeAndFileList();
        }

        /// <summary>
        /// Makes the node current. Collapsing it first makes the expand happen even when the node
        /// was already open.
        /// </summary>
        private void FsFileProviderPickBucketControl1_OnBucketSelected(TreeNode node)
        {
            if (_Refresh || node == null) 
                return;

            RefreshValues(GetPathWithoutRoot(node.FullPath), node);
            CurrentNode.Collapse();
            CurrentNode.Expand();
        }

        /// <summary>
        /// Expanding a node makes it current and loads its folder into the list.
        /// </summary>
        private void FsFileProviderPickBucketControl1_OnBucketExpanded(TreeNode node)
        {
            if (_Refresh || node == null) 
                return;
            
            RefreshValues(GetPathWithoutRoot(node.FullPath), node);
            RefreshNodeAndFileList();
        }

        /// <summary>
        /// Polled by the toolbar timer: Back is available only below the top level.
        /// </summary>
        public bool BackButtonEnabled => CurrentNode?.Parent != null;

        /// <summary>
        /// Renames a folder node. Its old FullPath must be read before Text changes, because
        /// FullPath is built from the Text of the node and its ancestors. Names containing either
        /// slash are rejected, and errors are rethrown with only their message.
        /// </summary>
        private void FsFileProviderPickBucketControl1_OnNodeRenamed(TreeNode n, string newName)
        {
            var oldFullPath = n.FullPath;
            if (newName.Contains(CloudConstants.ForwardSlashString) || 
                newName.Contains(CloudConstants.BackSlashString))
            {
                throw new Exception(Localizable.Strings.PleaseEnterValidCharacters);
            }
            // Trimming here means the new path uses the trimmed name.
            n.Text = newName.Trim();

            var newFullPath = n.FullPath;
           
            try
            {
                // Both paths are forced into directory form before RootPath is prefixed, so the
                // provider renames a folder.
                string newPath = AppendSlash(GetPathWithoutRoot(newFullPath));
                string oldPath = AppendSlash(GetPathWithoutRoot(oldFullPath));
                Provider.Rename(CurrentConnection.Connection, CloudPath.Join(true, CurrentConnection.WebInfo.RootPath, oldPath), CloudPath.Join(true, CurrentConnection.WebInfo.RootPath, newPath));
                RefreshValues(newPath, CurrentNode);
                Cursor.Current = Cursors.WaitCursor;
                RefreshNodeAndFileList();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Disposes the CloudConnection held by each top-level node; child nodes are not visited.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            foreach (TreeNode node in fsFileProviderPickBucketControl1.treeView1.Nodes)
            {
                (node.Tag as CloudConnection)?.Dispose();
            }
            
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Decides whether the dialog may close; true accepts FilePathString. The checks run in
        /// order: a typed wildcard pattern, a cloud path or existing file, an existing folder, the
        /// item selected in the list, a tree node named by the typed text, and finally a path built
        /// from the current folder.
        /// </summary>
        public bool OkClicked()
        {
            // A typed pattern becomes the filter and keeps the dialog open.
            if (CheckAndFilterList(comboBoxFilePath.Text))
            {
                return false;
            }

            // cp: paths are accepted as typed without checking that they exist.
            if (CloudPath.IsCloudPath(comboBoxFilePath.Text) || FilePath.FileExists(comboBoxFilePath.Text, null))
            {
                FilePathString = comboBoxFilePath.Text;
                return true;
            }
            else if (FilePath.DirectoryExists(comboBoxFilePath.Text, null))
            {
                // A typed existing folder is listed in the file pane, and the dialog stays open.
                fsFileProviderPickFileControl1.ItemList = CloudPath.GetList(new ListOptions(comboBoxFilePath.Text, "*"), null) as List<FSItem>;
                return false;
            }
            else
            {
                // A selected file is opened as if double-clicked and accepted. A selected folder
                // is entered, and the dialog stays open.
                FSItem fsitem = fsFileProviderPickFileControl1.SelectedItem;

                // Selecting an item this way applies only when not choosing directories.
                if (fsitem != null && !IsDirectory)
                {
                    FsFileProviderPickFileControl1_OnItemDoubleClicked(fsitem);
                    return !fsitem.IsDirectory;
                }
                else if (FileNameTyped && fsFileProviderPickBucketControl1.Select(comboBoxFilePath.Text))
                {
                    comboBoxFilePath.Text = string.Empty;
                    return false;
                }
                else if (CurrentConnection != null)
                {
                    // Joins "cp:\", the shared connection name, the current folder (or the parent
                    // folder when CurrentPath is not a directory) and the typed name. When the
                    // typed name has no extension and a default type is set, that type's extension
                    // is added, for example "report" becomes "report" plus the CSV extension when
                    // the default is Csv.
                    FilePathString = CloudPath.Join("cp:\\", CurrentConnection.Connection.SharedConnectionName,
                        CloudHelper.IsDirectory(CurrentPath) ? CurrentPath : FilePath.GetDirectoryName(CurrentPath, true), comboBoxFilePath.Text +
                        (string.IsNullOrEmpty(FilePath.GetExtension(comboBoxFilePath.Text)) && DefaultFileType != FileTypes.None ? FileTypesExtensionMethods.GetExtention(DefaultFileType) : ""));
                }
                else
                {
                    // With no connection the result is empty, but the method still returns true.
                    FilePathString = string.Empty;
                }
            }

            return true;
        }

        /// <summary>
        /// Text containing any of "*", "[", "]", "#" or "+" replaces the filter with that single
        /// pattern, reloads the list and returns true. Any other text leaves the filter as it was
        /// and returns false.
        /// </summary>
        private bool CheckAndFilterList(string text)
        {
            //this expects * and other wild card characters to be typed directly into the text field, instead
            //of using dropdown filters
            if (text.Contains("*") || text.Contains("[") || text.Contains("]") || text.Contains("#") || text.Contains("+"))
            {
                FileTypeFilter = new string[] { text };

                RefreshNodeAndFileList();
                return true;
            }

            return false;
        }


        /// <summary>
        /// Applies a typed pattern as soon as focus leaves the combo, without waiting for OK.
        /// </summary>
        private void comboBoxFilePath_Leave(object sender, EventArgs e)
        {
            CheckAndFilterList(comboBoxFilePath.Text);
        }

        /// <summary>
        /// Replaces the designer's fixed label and tooltip texts with localized strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelFileName.Text = Localizable.Strings.FileName;
            toolTip1.SetToolTip(recentCloudPathControl1, Localizable.Strings.Recents);
            toolTip1.SetToolTip(enumComboBoxFilter, Localizable.Strings.FileFilter);
            toolTip1.SetToolTip(comboBoxFilePath, Localizable.Strings.FileName1);
            labelRecent.Text = Localizable.Controls.ConnectionInfoControl_labelRecentlyUsedAgent_Text;
        }
    }
}
