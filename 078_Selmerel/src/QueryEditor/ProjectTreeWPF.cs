/*
 * Specializes the project tree for the IDE: its Project is always the one held by the
 * ProjectController singleton, and every change the user asks for (open, delete, rename, move, add
 * files, share diagram actions) is passed to that controller. Enter and double-click open files,
 * and the Delete key asks for confirmation. A second double-click on the same item starts a
 * rename, which BeforeLabelEdit may veto and AfterLabelEdit commits. Drags leave the tree as a
 * ProjectNodePacket; drops are resolved to a target folder and split by data format into moves,
 * external file imports and diagram actions saved as shared action files.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControlsWPF;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class ProjectTreeWPF : ProjectTreeBaseWPF, IObjectTree
    {
        /// <summary>
        /// The item last double-clicked; double-clicking that same item again starts a rename.
        /// </summary>
        private TreeViewItem _LastSelectedNode;

        private object _locker = new object();

        public ProjectTreeWPF()
        {
            AfterRenameEdit += ProjectTreeTree_AfterLabelEdit;
            BeforeRenameEdit += ProjectTree_BeforeLabelEdit;
            AllowDrop = true;
            Loaded += ProjectTreeWPF_Loaded;
            AddHandler(PreviewMouseDoubleClickEvent, new MouseButtonEventHandler(ProjectTree_NodeMouseDoubleClick));
            AddHandler(RequestBringIntoViewEvent, new RequestBringIntoViewEventHandler(ProjectListView_OnRequestBringIntoView));

            // DragDropHelper detects drag gestures on tree items and reports them through
            // ItemDrag.
            var dragDropHelper = new DragDropHelper<TreeViewItem>(this);
            dragDropHelper.ItemDrag += ProjectTree_ItemDrag;
        }

        private void ProjectTreeWPF_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles a bring-into-view request with a non-empty target so the tree does not scroll
        /// itself. When the request comes from a ScrollViewer, its current horizontal offset is
        /// re-applied after pending dispatcher work, which keeps the view from shifting sideways.
        /// </summary>
        private void ProjectListView_OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (e.TargetRect.Width > 0)
            {
                e.Handled = true;

                // Get the clicked element. This should be the container itself but can also be a TextBlock etc.
                var elementClicked = e.OriginalSource;

                // Get the ScrollViewer
                var viewer = elementClicked as ScrollViewer;

                if (viewer != null)
                {
                    double horizontalOffset = viewer.HorizontalOffset;
                    Dispatcher.BeginInvoke(() => { viewer.ScrollToHorizontalOffset(horizontalOffset); });
                }
            }
        }

        #region Properties

        /// <summary>
        /// Read from the singleton on every access; the controller also supplies Project.
        /// </summary>
        private ProjectController Controller
        {
            get
            {
                return ProjectController.Instance;
            }
        }

        public override Project Project
        {
            get
            {
                return Controller.Project;
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// True only in a data-warehousing project, for text equal, ignoring case, to one of the
        /// DwaFolders descriptions; null or empty text is never a default folder.
        /// </summary>
        private bool IsDwaDefaultFolder(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            if (Project?.ProjectFile?.ProjectType == ProjectType.DataWareHousing)
            {
                foreach (var folderName in EnumProcessor.GetDescriptions(typeof(DwaFolders)))
                {
                    if (string.Equals(text, folderName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                        return true;
                }
            }

            return false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Enter opens a file node through the controller; folders and other nodes do nothing.
        /// </summary>
        protected override async Task EnterKeyPressedAsync()
        {
            if (SelectedNode is FileNodeWPF selectedFile)
            {
                await Controller.OpenFileAsync(selectedFile.ItemFile);
            }
        }

        /// <summary>
        /// The root, which has no parent, cannot be deleted. The word shown in the confirmation
        /// comes from the selected node's type, and a node that is neither file nor folder is left
        /// alone. Only a Yes answer reaches Controller.Delete.
        /// </summary>
        protected override void DeleteItem(ProjectBaseNodeWPF node)
        {
            if (node.ParentNode == null)
            {
                return;
            }

            var type = SelectedNode is FileNodeWPF ? "file" :
                SelectedNode is FolderNodeWPF ? "directory" :
                Localizable.Strings.Unknown;

            if (type == Localizable.Strings.Unknown)
            {
                return;
            }

            if (InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.Areyousureyouwanttodelete.Text, type, node.Item.Name)) == MessageBoxResult.Yes)
            {
                Controller.Delete(node.Item, true);
            }
        }
        #endregion

        /// <summary>
        /// Starts a drag only for file and folder nodes, carrying the controller's packet for the
        /// node's item; DoDragDrop returns once the drop operation ends.
        /// </summary>
        private void ProjectTree_ItemDrag(object sender, DragDropEventArgs<TreeViewItem> e)
        {
            System.Windows.Controls.TreeViewItem dragItem = e.DraggedElement;
            if (dragItem == null)
                return;

            if (!(dragItem.DataContext is FolderNodeWPF) && !(dragItem.DataContext is FileNodeWPF))
                return;

            ProjectBaseNodeWPF node = dragItem.DataContext as ProjectBaseNodeWPF;
            if (node != null)
            {
                ProjectNodePacket packet = Controller.BuildProjectNodePacket(node.Item);
                if (packet != null)
                {
                    DragDrop.DoDragDrop(dragItem, packet, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll);
                }
            }
        }

        /// <summary>
        /// Offers Move for tree packets, dropped files and diagram selections, and refuses every
        /// other format.
        /// </summary>
        protected override void OnDragOver(DragEventArgs evt)
        {
            if (evt.Data.GetDataPresent(ProjectNodePacket.DragName, false) ||
                evt.Data.GetDataPresent(DataFormats.FileDrop) ||
                evt.Data.GetDataPresent(typeof(IDiagramSelection)))
                evt.Effects = DragDropEffects.Move;
            else
                evt.Effects = DragDropEffects.None;

            base.OnDragOver(evt);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            GetTargetNode(e);
        }

        /// <summary>
        /// The drop position decides the target: a folder itself, or the parent folder of a file. A
        /// drop on anything else, or outside a node, is ignored.
        /// </summary>
        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);

            var dropNode = GetTargetNode(drgevent);

            if (dropNode == null)
                return;

            if (!(dropNode.DataContext is ProjectBaseNodeWPF))
            {
                return;
            }

            // A file's parent folder serves as the target, so dropping onto a file places the
            // content beside it.
            FolderNodeWPF targetNode = dropNode.DataContext as FolderNodeWPF ??
                                       (dropNode.DataContext as TreeViewNodeViewModel).ParentNode as FolderNodeWPF;

            if (targetNode == null)
                return;

            // Formats are tried in this order, so data offering several is handled only as the
            // first one present. A "Node" format goes to the diagram handler, which then takes the
            // selection from the active diagram.
            if (drgevent.Data.GetDataPresent(ProjectNodePacket.DragName))
            {
                ProcessDragAndDrop(drgevent, targetNode);
            }
            else if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                ProcessFileDragDrop(drgevent, targetNode);
            }
            else if (drgevent.Data.GetDataPresent(typeof(IDiagramSelection)))
            {
                ProcessDiagramActionDragDrop(drgevent, targetNode);
            }
            else if (drgevent.Data.GetDataPresent("Node"))
            {
                ProcessDiagramActionDragDrop(drgevent, targetNode);
            }
        }

        /// <summary>
        /// Hit-tests the pointer position relative to this tree and returns the TreeViewItem under
        /// it, or null.
        /// </summary>
        private TreeViewItem GetTargetNode(DragEventArgs drgevent)
        {
            var p = drgevent.GetPosition(this);

            var node = GetNodeAt(this, p);

            if (node == null)
                return null;

            return node;
        }

        /// <summary>
        /// Hands the dropped file paths to the controller so they are added to the target folder.
        /// </summary>
        private void ProcessFileDragDrop(DragEventArgs drgevent, FolderNodeWPF folder)
        {
            var paths = drgevent.Data.GetData(DataFormats.FileDrop) as string[];

            Controller.AddExisting(folder.ItemFolder, paths, true, null, true);
        }

        /// <summary>
        /// Gives each selected action not yet shared its own file in the folder, adds the files to
        /// the project and switches the active flow to reference them. A drag carrying no
        /// selection object uses the active diagram's selection.
        /// </summary>
        private void ProcessDiagramActionDragDrop(DragEventArgs drgevent, FolderNodeWPF folderNode)
        {
            try
            {
                var document = IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf;
                var selection = drgevent.Data.GetData(typeof(IDiagramSelection)) as IDiagramSelection ?? document?.DiagramView?.Selection;
                // Nothing happens unless the active document is a diagram window whose instance is
                // a FlowDocument.
                if (selection == null || document?.CurrentInstance is not FlowDocument flowDocument)
                    return;

                var fileList = new List<string>();
                var nodeList = new List<FlowDocumentItemAction>();
                // Items that are not flow nodes, or whose action is already shared, are skipped.
                // fileList and nodeList stay parallel: entry i of each belongs to the same action.
                foreach (var item in selection)
                {
                    var action = (item as IFlowNode)?.Item;
                    if (action != null && !action.IsSharedItem)
                    {
                        fileList.Add(CreateActionFile(folderNode.ItemFolder, action));
                        nodeList.Add(action);
                    }
                }

                // The files join the project before the flow switches its actions over to them.
                Controller.AddExisting(folderNode.ItemFolder, fileList.ToArray());
                flowDocument.ChangeToSharedAction(nodeList.ToArray(), fileList.ToArray());
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Updates the project with a new action file.
        /// </summary>
        /// <param name="folder">The project folder</param>
        /// <param name="action">The updated action.</param>
        /// <returns>The name of the action file.</returns>
        private string CreateActionFile(ProjectItemFolder folder, FlowDocumentItemAction action)
        {
            // Picks the first free name in the folder by appending a counter: for an action "Load"
            // it tries Load.sact, then Load1.sact, Load2.sact and so on. It then saves the action
            // there and returns the full path.
            var folderPath = Project.GetPath(folder);
            string rootActionName = action.Name;
            int i = 1;
            string actionFileName;
            while (true)
            {
                actionFileName = FilePath.Combine(folderPath, rootActionName + ".sact");
                if (!FilePath.FileExists(actionFileName))
                    break;
                else
                    rootActionName = action.Name + (i++).ToString();
            }
            FlowDocument.SaveAsSharedAction(actionFileName, action);
            return actionFileName;
        }

        private void ProcessDragAndDrop(DragEventArgs drgevent, FolderNodeWPF targetFolder)
        {
            // Unknown file types are ignored. Otherwise the dragged node is found again by its
            // tree path, and its item is moved into the target folder through the controller.
            var packet = (ProjectNodePacket)drgevent.Data.GetData(ProjectNodePacket.DragName);

            if (packet.FileType == FileType.Unknown)
            {
                return;
            }

            var item = GetNode(packet.TreeNodePath)?.Item;

            if (item != null)
            {
                Controller.Move(item, targetFolder.Item);
            }
        }

        /// <summary>
        /// Ignored while the node is being edited. A file node is opened, and when the same item
        /// was also the one last double-clicked, a rename starts. The event is marked handled so
        /// later double-click handlers do not run.
        /// </summary>
        private async void ProjectTree_NodeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = TreeViewItemFromChild(e.OriginalSource as UIElement);

            var dataContext = ((FrameworkElement)treeViewItem)?.DataContext as TreeViewNodeViewModel;
            if (dataContext != null && dataContext.IsEditing)
            {
                return;
            }
            
            if (((FrameworkElement)treeViewItem)?.DataContext is FileNodeWPF file)
            {
                await Controller.OpenFileAsync(file.ItemFile);
            }

            if (treeViewItem != null && _LastSelectedNode == treeViewItem)
            {
                BeginEdit();
            }

            _LastSelectedNode = treeViewItem;
            e.Handled = true;
        }

        /// <summary>
        /// Vetoes a rename for the project root, for data-warehousing default folders and for
        /// anything other than files and folders. The folder loop below compares exact text, while
        /// IsDwaDefaultFolder ignores case.
        /// </summary>
        private void ProjectTree_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (e.Node is ProjectNodeWPF || IsDwaDefaultFolder(e.Node.Text))
            {
                e.CancelEdit = true;
                return;
            }

            if (!(e.Node is FileNodeWPF || e.Node is FolderNodeWPF))
            {
                e.CancelEdit = true;
                return;
            }

            if (e.Node is FolderNodeWPF && Project.ProjectFile.ProjectType == ProjectType.DataWareHousing)
            {
                foreach (string folderName in EnumProcessor.GetDescriptions(typeof(DwaFolders)))
                {
                    if (e.Node.Text == folderName)
                    {
                        e.CancelEdit = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Ends without change when the edit was cancelled or the label is empty or the same as the
        /// current text. Controller.Rename may alter the name through ref, so the header is set to
        /// the returned label; a false result cancels the edit.
        /// </summary>
        private void ProjectTreeTree_AfterLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (e.CancelEdit)
                return;
            if (e.Node.Text == e.Label || String.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            if (!(e.Node is FileNodeWPF || e.Node is FolderNodeWPF))
            {
                return;
            }

            string label = e.Label;
            if (!Controller.Rename((e.Node as ProjectBaseNodeWPF).Item, ref label))
            {
                e.CancelEdit = true;
                return;
            }

            e.Node.HeaderText = label;
        }

        /// <summary>
        /// Builds a context menu for the clicked item with ProjectMenuBuilder; nothing is shown for
        /// a null item or when no menu is built.
        /// </summary>
        protected override void ShowPopupMenu(System.Windows.Controls.TreeViewItem node)
        {
            if (node == null)
            {
                return;
            }

            var menu = GetPopupMenu(node);
            menu?.Show(this);
        }

        private PopupMenuBase GetPopupMenu(TreeViewItem node)
        {
            var menuBuilder = new ProjectMenuBuilder();
            return menuBuilder.BuildPopupMenu(node);
        }

        #region IObjectTree

        /// <summary>
        /// ObjectTree interface.
        /// Should not be false ever.
        /// </summary>
        public bool ShowDataTypes
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ObjectTree interface.
        /// Should not be false ever.
        /// </summary>
        public bool ShowParentNode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ObjectTree interface.
        /// Should not be false ever.
        /// </summary>
        public bool ShowElementNode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ObjectTree interface.
        /// Should not be false ever.
        /// </summary>
        public bool ShowChildNodes
        {
            get
            {
                return true;
            }
        }

        #endregion              
    }
}
