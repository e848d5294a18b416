/*
 * Shows cloud connections as root nodes, with their folders and files beneath them. It opens files
 * or projects on double-click, renames files, starts drag and drop for file and folder nodes, and
 * restricts the context menu. FillTree and FillTreeSingle rebuild the roots and move themselves
 * onto the UI thread when called from another thread. BrowseTo and BrowseToAsync expand a split
 * path segment by segment. RefreshViewAsync rebuilds the tree and then re-expands the nodes that
 * were open, matching them by FullPath because the rebuilt nodes are new objects.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.Files;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using DragEventArgs = System.Windows.DragEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.BaseControls.IDE;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls;
public class FileBrowserTreeWPF : TreeViewWPF, IDataSourceTree
{
    public FileBrowserTreeWPF() 
    {
        PathSeparator = CloudConstants.BackSlashString;
        CreateImageList();
        MouseMove += OnItemDrag;

        MouseDoubleClick += FileBrowserTreeWPF_MouseDoubleClick;
        BeforeRenameEdit += FileBrowserTreeWPF_BeforeRenameEdit;
        AfterRenameEdit += FileBrowserTreeWPF_AfterRenameEdit;
    }

    /// <summary>
    /// Acts only on file nodes whose path exists in the current project context. CPROJ files are
    /// opened as a project and all other files as a document. Any exception is shown in an error
    /// box, because this async void handler has no caller to report to.
    /// </summary>
    private async void FileBrowserTreeWPF_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        try
        {
            if (SelectedItem is not TreeNodeFileWPF treeNodeFile)
                return;

            var projectContext = JaldaLinContext.ProjectController?.GetProjectContext();

            if (!await FilePath.FileExistsAsync(treeNodeFile.FullPath, projectContext))
                return;

            if (treeNodeFile.FullPath.GetFileType() == FileType.CPROJ)
            {
                await HandleCprjFile(treeNodeFile.FullPath);
                return;
            }

            await IdeManager.Instance.CreateFileDocumentAndOpenAsync(treeNodeFile.FullPath, projectContext);
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }

    /// <summary>
    /// Does nothing when no project controller is available. Otherwise it opens the project and
    /// records the path in the most-recently-used list under the Project label.
    /// </summary>
    private static async Task HandleCprjFile(string filePath)
    {
        var projectController = JaldaLinContext.ProjectController;

        if (projectController is null)
        {
            return;
        }

        await projectController.OpenProjectAsync(
            filePath,
            projectController.GetProjectContext());

        JaldaLinContext.Client.UserContext.AddMruInstance(Localizable.Strings.Project, filePath, filePath);
    }

    private void FileBrowserTreeWPF_BeforeRenameEdit(object sender, RenameNodeEventArgs e)
    {
        // Only file nodes can be renamed; editing is cancelled for folders and connections.
        e.CancelEdit = SelectedItem is not TreeNodeFileWPF;
    }

    private async void FileBrowserTreeWPF_AfterRenameEdit(object sender, RenameNodeEventArgs e)
    {
        // An empty or whitespace label cancels the edit, so the node keeps its old name.
        if (SelectedItem is not TreeNodeFileWPF renamedNode || string.IsNullOrWhiteSpace(e.Label))
        {
            e.CancelEdit = true;
            return;
        }

        // isDirectory is false because only file nodes get this far.
        await RenameNode(renamedNode.FullPath, e.Label, false);
    }

    /// <summary>
    /// Renames either a Directory or a file at the specified path
    /// </summary>
    private async Task RenameNode(string oldPath, string newName, bool isDirectory)
    {
        // Errors from the rename are sent to a toast notification instead of being thrown here.
        var fileManager = new CloudFileManager(null, ToastNotification.ShowError, null);

        await fileManager.Rename(oldPath, newName, isDirectory);
    }

    private void OnItemDrag(object sender, MouseEventArgs e)
    {
        // Runs on every mouse move, so a drag starts only while the left button is held over a
        // tree item.
        if (e.LeftButton != MouseButtonState.Pressed) return;

        var treeNode = TreeViewItemFromChild(e.OriginalSource as UIElement) as TreeViewNode;
        if (treeNode is null) return;

        //Don't initiate Drag & Drop when there's an open start page
        if (IdeManager.Instance.SelectedDocument is DocumentWindowStartPageWPF) return;

        // The node is both the drag source and the data, with copy as the only allowed effect.
        if (treeNode is TreeNodeFileWPF || treeNode is TreeNodeFolderWPF)
            DragDrop.DoDragDrop(treeNode, treeNode, DragDropEffects.Copy);
    }

    protected override void ShowPopupMenu(TreeViewItem node)
    {
        // The menu appears only in a cloud deployment, and only when the node is a file or a
        // folder node.
        if (!JaldaLinContext.IsCloudDeployment || node is not TreeNodeFileWPF && node is not TreeNodeFolderWPF) return;

        FileBrowserContextMenu?.Show(null);
    }

    void UpdateSelectedNode(TreeViewNode node)
    {
        if (node == null) return;
        node.IsSelected = true;
    }

    public FileBrowserHandlerWPF FileBrowserHandler { get; set; }
    public DirectoryFinalized OnDirectoryFinalized;
    public Selmerel.IDE.PopupMenuBase FileBrowserContextMenu;

    public delegate void DirectoryFinalized(string finalDirectory);

    void CreateImageList()
    {
        // Each image is registered under the same key as its name, so nodes can look up icons by
        // key. The "None" key maps to the cancel icon.
        ImageList = new ImageListWPF();
        var images = ImageList.Images;
        if (images == null) return;

        images.Add(Localizable.Images.FolderSmall, IconManager.GetImage(Localizable.Images.FolderSmall));
        images.Add(Localizable.Images.FolderOpenSmall, IconManager.GetImage(Localizable.Images.FolderOpenSmall));
        images.Add(Localizable.Images.Azure, IconManager.GetImage(Localizable.Images.Azure));
        images.Add(Localizable.Images.AzureDataLake, IconManager.GetImage(Localizable.Images.AzureDataLake));
        images.Add(Localizable.Images.AmazonS3, IconManager.GetImage(Localizable.Images.AmazonS3));
        images.Add(Localizable.Images.GoogleCloudPlatform, IconManager.GetImage(Localizable.Images.GoogleCloudPlatform));
        images.Add(Localizable.Images.Sharepoint, IconManager.GetImage(Localizable.Images.Sharepoint));
        images.Add(Localizable.Images.FtpCloud, IconManager.GetImage(Localizable.Images.FtpCloud));
        images.Add(Localizable.Images.SftpIcon, IconManager.GetImage(Localizable.Images.SftpIcon));
        images.Add("None", IconManager.GetImage("CancelIcon"));
        images.Add(Localizable.Images.TextFile16, IconManager.GetImage(Localizable.Images.TextFile16));
        images.Add(Localizable.Images.ThisPCIcon, IconManager.GetImage(Localizable.Images.ThisPCIcon));
        images.Add(Localizable.Images.ServerDriveIcon, IconManager.GetImage(Localizable.Images.ServerDriveIcon));
        images.Add(Localizable.Images.Catalog, IconManager.GetImage(Localizable.Images.Catalog));
        images.Add(Localizable.Images.FolderLarge, IconManager.GetImage(Localizable.Images.FolderLarge));
        images.Add(Localizable.Images.BigFileIcon, IconManager.GetImage(Localizable.Images.BigFileIcon));
        images.Add(Localizable.Images.CsvFile, IconManager.GetImage(Localizable.Images.CsvFile));
        images.Add(Localizable.Images.ParquetFile, IconManager.GetImage(Localizable.Images.ParquetFile));
        images.Add(Localizable.Images.AvroFile, IconManager.GetImage(Localizable.Images.AvroFile));
        images.Add(Localizable.Images.TxtFile, IconManager.GetImage(Localizable.Images.TxtFile));
        images.Add(Localizable.Images.XlsFile, IconManager.GetImage(Localizable.Images.XlsFile));
        images.Add(Localizable.Images.XlsxFile, IconManager.GetImage(Localizable.Images.XlsxFile));
        images.Add(Localizable.Images.JsonFile, IconManager.GetImage(Localizable.Images.JsonFile));
        images.Add(Localizable.Images.XmlFile, IconManager.GetImage(Localizable.Images.XmlFile));
        images.Add(Localizable.Images.DocFile, IconManager.GetImage(Localizable.Images.DocFile));
        images.Add(Localizable.Images.DocxFile, IconManager.GetImage(Localizable.Images.DocxFile));
        images.Add(Localizable.Images.PdfFile, IconManager.GetImage(Localizable.Images.PdfFile));
        images.Add(Localizable.Images.PrnFile, IconManager.GetImage(Localizable.Images.PrnFile));
        images.Add(Localizable.Images.RtfFile, IconManager.GetImage(Localizable.Images.RtfFile));
        images.Add(Localizable.Images.SubflowFile, IconManager.GetImage(Localizable.Images.SubflowFile));
        images.Add(Localizable.Images.DataflowFile, IconManager.GetImage(Localizable.Images.DataflowFile));
        images.Add(Localizable.Images.WorkflowFile, IconManager.GetImage(Localizable.Images.WorkflowFile));
        images.Add(Localizable.Images.ReportModelFile, IconManager.GetImage(Localizable.Images.ReportModelFile));
        images.Add(Localizable.Images.XSD50, IconManager.GetImage(Localizable.Images.XSD50));
        images.Add(Localizable.Images.EDIRepository50, IconManager.GetImage(Localizable.Images.EDIRepository50));
        images.Add(Localizable.Images.EdiPartner50, IconManager.GetImage(Localizable.Images.EdiPartner50));
        images.Add(Localizable.Images.DataPrep50, IconManager.GetImage(Localizable.Images.DataPrep50));
        images.Add(Localizable.Images.Config, IconManager.GetImage(Localizable.Images.Config));
        images.Add(Localizable.Images.LogFile, IconManager.GetImage(Localizable.Images.LogFile));
        images.Add(Localizable.Images.LogFileDataQualityObject, IconManager.GetImage(Localizable.Images.LogFileDataQualityObject));
        images.Add(Localizable.Images.SynonyumDictionaryFile50, IconManager.GetImage(Localizable.Images.SynonyumDictionaryFile50));
        images.Add(Localizable.Images.SQLQuery50, IconManager.GetImage(Localizable.Images.SQLQuery50));
        images.Add(Localizable.Images.API50, IconManager.GetImage(Localizable.Images.API50));
        images.Add(Localizable.Images.SharedActionFile, IconManager.GetImage(Localizable.Images.SharedActionFile));
        images.Add(Localizable.Images.ProjectFile, IconManager.GetImage(Localizable.Images.ProjectFile));
        images.Add(Localizable.Images.DataModel50, IconManager.GetImage(Localizable.Images.DataModel50));
        images.Add(Localizable.Images.CPServer, IconManager.GetImage(Localizable.Images.CPServer));
    }

    public event NodesHeightChanged RaiseEventHeightChanged;

    public delegate void NodesHeightChanged(int height);

    /// <summary>
    /// Adds the node's own Height to the heights of all its descendants, whether or not they are
    /// expanded. Each subtree's total is truncated to int when it returns. For example, a 20.5 node
    /// with a 10.7 child gives 20.5 + 10 = 30.5, which returns 30.
    /// </summary>
    int CalculateHeight(TreeViewNode node)
    {
        if (node is null) return 0;

        double height = node.Height;

        foreach (TreeViewNode child in node.Nodes)
        {
            height += CalculateHeight(child);
        }

        return (int)height;
    }

    /// <summary>
    /// Sums the recursive heights of all root items.
    /// </summary>
    public int CalculatedHeight
    {
        get
        {
            var totalHeight = 0;
            foreach (TreeViewNode node in Items)
            {
                totalHeight += CalculateHeight(node);
            }
            return totalHeight;
        }
    }

    private delegate void ExpandTopNodeCallback();

    /// <summary>
    /// When called off the UI thread, it re-invokes itself synchronously through the Dispatcher and
    /// returns. Otherwise it replaces every root with one connection node per dictionary entry,
    /// named by the dictionary key. Entries whose provider type is None are skipped. Each node
    /// shares this tree's FileBrowserHandler.
    /// </summary>
    public void FillTree(IDictionary<string, FtpConnectInfo> infoList)
    {
        if (!Dispatcher.CheckAccess())
        {
            var callback = new FillTreeCallback(FillTree);
            Dispatcher.Invoke(callback, [infoList]);
            return;
        }
        try
        {
            Items.Clear();

            foreach (var info in infoList)
            {
                if(info.Value.ProviderType == FSProviderType.None)
                {
                    continue;
                }
                var node = new TreeNodeCloudConnectionWPF(info.Value, info.Key, this)
                {
                    FileBrowserHandler = FileBrowserHandler
                };

                Items.Add(node);
            }

        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowMessage(ex.Message);
        }
    }

    /// <summary>
    /// These delegates let FillTree and FillTreeSingle pass themselves to Dispatcher.Invoke.
    /// </summary>
    private delegate void FillTreeCallback(IDictionary<string, FtpConnectInfo> infoList);
    private delegate void FillTreeSingleCallback(FtpConnectInfo info);

    /// <summary>
    /// Element 0 is the text before the leading separator and element 1 is the connection name, so
    /// a path with fewer than two elements does nothing. The matching connection is populated and
    /// expanded, and any deeper segments are handled by SubBrowseTo.
    /// </summary>
    public void BrowseTo(string[] path)
    {
        if (path.Length <= 1) return;
            foreach (TreeNodeCloudConnectionWPF node in Nodes)
            {
                // The flag is set on each connection while it is compared. It is cleared again on
                // connections that do not match and left set on the one that does.
                node.IsSettingInitialPath = true;
                if (node.Connection.SharedConnectionName == path[1])
                {
                    node.Populate();
                    node.IsExpanded = true;
                    if (path.Length <= 2) break;
                    SubBrowseTo(node, path);
                    return;
                }
                node.IsSettingInitialPath = false;
            }
    }

    public async Task BrowseToAsync(string[] path)
    {
        // Same matching as BrowseTo, but population is awaited, so deeper segments are searched
        // only after the children exist.
        if (path.Length <= 1) return;
        foreach (TreeNodeCloudConnectionWPF node in Nodes)
        {
            node.IsSettingInitialPath = true;
            if (node.Connection.SharedConnectionName == path[1])
            {
                await node.PopulateAsync();
                node.IsExpanded = true;
                if (path.Length <= 2) break;
                await SubBrowseToAsync(node, path);
                return;
            }
            node.IsSettingInitialPath = false;
        }
    }

    /// <summary>
    /// Walks from segment 2 down, matching each segment against the HeaderText of the previous
    /// node's children. It stops at the first segment with no match. For "", "Conn", "Dir", "File",
    /// Dir is found under Conn and then File under Dir.
    /// </summary>
    private void SubBrowseTo(TreeNodeFileBrowserWPF node, string[] path)
    {
        TreeNodeFileBrowserWPF previous = node;
        for (int i = 2; i < path.Length && previous != null; i++)
        {
            var curr = previous.Nodes.OfType<TreeNodeFileBrowserWPF>().FirstOrDefault(n => n.HeaderText == path[i]);
            if (curr == null)
            {
                break;
            }
            curr.Populate();
            // The flag is raised around the expansion and cleared right after, so only that
            // expansion runs with it set.
            curr.IsSettingInitialPath = true;
            curr.IsExpanded = true;
            previous = curr;
            previous.IsSettingInitialPath = false;
        }
    }

    /// <summary>
    /// Unlike SubBrowseTo, this leaves IsSettingInitialPath untouched on child nodes and awaits
    /// each population before searching the next level.
    /// </summary>
    private async Task SubBrowseToAsync(TreeNodeFileBrowserWPF node, string[] path)
    {
        TreeNodeFileBrowserWPF previous = node;
        for (int i = 2; i < path.Length && previous != null; i++)
        {
            var curr = previous.Nodes.OfType<TreeNodeFileBrowserWPF>().FirstOrDefault(n => n.HeaderText == path[i]);
            if (curr == null)
            {
                break;
            }
            await curr.PopulateAsync();
            curr.IsExpanded = true;
            previous = curr;
        }
    }

    /// <summary>
    /// Replaces the whole tree with a single connection node, named by info.sharedConnectionName,
    /// and expands it straight away.
    /// </summary>
    public void FillTreeSingle(FtpConnectInfo info)
    {
        if (!Dispatcher.CheckAccess())
        {
            var callback = new FillTreeSingleCallback(FillTreeSingle);
            Dispatcher.Invoke(callback, [info]);
            return;
        }

        Items.Clear();

        var node = new TreeNodeCloudConnectionWPF(info, info.sharedConnectionName, this)
        {
            FileBrowserHandler = FileBrowserHandler
        };

        Items.Add(node);

        node.IsExpanded = true;
        
    }
    
    public void RefreshNode(string? fullPath)
    {
	    var node = GetNodeFromPath(fullPath);
	    
	    // Only resetting the expanded status seems to do the trick.
	    // We aren't refreshing the node content.
	    
	    if (node is not { IsExpanded: true })
		    return;
	    
	    node.IsExpanded = false;
	    node.IsExpanded = true;
    }

    /// <summary>
    /// Removes the cloud part of the path, splits the rest on backslashes, and searches only under
    /// root nodes that are expanded. The first match found is returned.
    /// </summary>
    TreeNodeFileBrowserWPF? GetNodeFromPath(string? fullPath)
    {
	    TreeNodeFileBrowserWPF? node = null;
	    if (string.IsNullOrEmpty(fullPath)) return null;
	    string path = PathAndConnection.RemoveCloudPath(fullPath);
	    foreach (TreeNodeFileBrowserWPF n in Nodes)
	    {
		    if (n.IsExpanded)
			    node = FindNodeByPath(n.Nodes, path.Split('\\'), fullPath);
		    if (node != null) break;
	    }
	    return node;
    }

    /// <summary>
    /// A level whose only child is the loading placeholder has not been populated yet, so nothing
    /// can be found there. At each level, a child whose FullPath equals fullPath is a match. A
    /// child whose Text equals the current segment, and which is expanded, is searched one level
    /// deeper unless that segment is the last one.
    /// </summary>
    public TreeNodeFileBrowserWPF? FindNodeByPath(IReadOnlyList<TreeViewNode> node, string[] path, string fullPath, int startAt = 0)
    {
	    string text = node.Count > 0 ? node[0].Text : string.Empty;
	    if (!string.IsNullOrWhiteSpace(text) && node.Count == 1 && text.Equals(Localizable.Controls.LoadingText))
		    return null;

	    TreeNodeFileBrowserWPF node2 = null;
	    if (startAt > path.Length) return null;
	    foreach (TreeNodeFileBrowserWPF item in node)
	    {
		    if (item.FullPath.Equals(fullPath))
			    node2 = item;
		    if (item.Text != null && item.Text.Equals(path[startAt]) && item.IsExpanded 
		                          && startAt + 1 != path.Length)
			    node2 = FindNodeByPath(item.Nodes, path, fullPath, startAt + 1);
		    if (node2 != null) return node2;
	    }
	    return node2;
    }

    public string GetSelectedDirectory()
    {
        // Returns an empty string when nothing is selected or when the selected node is not a file
        // browser node.
        return (SelectedNode as TreeNodeFileBrowserWPF)?.FullPath ?? string.Empty;
    }

    private void ExpandTopNode() 
    {
        // Marshals itself onto the UI thread in the same way as FillTree, then expands only the
        // first root.
        if (!Dispatcher.CheckAccess())
        {
            var callback = new ExpandTopNodeCallback(ExpandTopNode);
            Dispatcher.Invoke(callback);
            return;
        }

        if (Nodes.Count > 0)
            Nodes[0].IsExpanded = true;
    }

    /// <summary>
    /// Refreshes the file browser view while preserving the expanded/collapsed state.
    /// </summary>
    /// <param name="infoList">Updated connection list</param>
    public async Task RefreshViewAsync(IDictionary<string, FtpConnectInfo> infoList)
    {
        // Save current state
        var expandedState = SaveExpandedState();
        
        // Refresh data on background thread
        await Task.Run(() =>
        {
            // FillTree moves its work back onto the UI thread with a blocking Invoke, so this task
            // ends only after the new roots exist.
            FillTree(infoList);
        });
        
        // Restore state on UI thread (FillTree handles the Dispatcher)
        await RestoreExpandedState(expandedState);
    }

    /// <summary>
    /// Saves which nodes are currently expanded (by their FullPath).
    /// </summary>
    private HashSet<string> SaveExpandedState()
    {
        var expandedPaths = new HashSet<string>();
        
        foreach (TreeViewNode node in Items)
        {
            SaveExpandedRecursive(node, expandedPaths);
        }
        
        return expandedPaths;
    }

    private void SaveExpandedRecursive(TreeViewNode node, HashSet<string> state)
    {
        if (node.IsExpanded)
        {
            state.Add((node as TreeNodeFileBrowserWPF)?.FullPath);
        }
        
        // Children are visited even when their parent is collapsed, so an expanded node under a
        // collapsed parent is still recorded.
        foreach (TreeViewNode child in node.Nodes)
        {
            SaveExpandedRecursive(child, state);
        }
    }

    /// <summary>
    /// Restores expanded/collapsed state, waiting for nodes that are still populating.
    /// </summary>
    private async Task RestoreExpandedState(HashSet<string> expandedState)
    {
        foreach (TreeViewNode node in Items)
        {
            await RestoreExpandedRecursive(node, expandedState);
        }
    }

    private async Task RestoreExpandedRecursive(TreeViewNode node, HashSet<string> state)
    {
        // A node that is not a file browser node has no FullPath, so its whole subtree is skipped.
        if (node is not TreeNodeFileBrowserWPF fileNode)
            return;

        // Re-expand if it was expanded before
        if (state.Contains(fileNode.FullPath))
        {
            fileNode.IsExpanded = true;
        }

        // Wait while the node is still populating
        while (fileNode.Populating)
        {
            // Polls every 100 ms until the node reports that it has finished populating, so the
            // children loaded by the expansion exist before the recursion reaches them.
            await Task.Delay(100);
        }

        // Recurse children
        foreach (TreeViewNode child in node.Nodes)
        {
            await RestoreExpandedRecursive(child, state);
        }
    }
    
    public Task RefreshAsync(bool isRefreshFromToolbar = false)
    {
	    return Task.CompletedTask;
    }
}
