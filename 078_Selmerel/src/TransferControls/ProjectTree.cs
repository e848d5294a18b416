/*
 * Shows a project's files and folders and routes every change through the shared
 * ProjectController. Label edits are limited to file and folder nodes, and the project node and
 * data-warehousing default folders are excluded. Nodes fill their children when they expand. Enter
 * or a double-click opens a file node. Drops are handled in three ways: a dragged project node is
 * moved, dropped disk files are added to the project, and dropped diagram actions are saved as
 * shared-action files and then added. Context menus come from ProjectMenuBuilder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.ObjectTree;
using Selmerel.BaseControls.Common;

namespace Selmerel.TransferControls
{
    internal class ProjectTree : ProjectTreeBase, IObjectTree
    {
        private readonly object _locker = new object();

        public ProjectTree()
        {
            ItemDrag += ProjectTree_ItemDrag;
            AfterLabelEdit += ProjectTreeTree_AfterLabelEdit;
            NodeMouseDoubleClick += ProjectTree_NodeMouseDoubleClick;
            BeforeExpand += ProjectTree_BeforeExpand;
            BeforeLabelEdit += ProjectTree_BeforeLabelEdit;
            AllowDrop = true;
        }

        /// <summary>
        /// Each access reads the singleton, so it always reflects the controller's current project.
        /// </summary>
        private ProjectController Controller
        {
            get { return ProjectController.Instance; }
        }

        public override Project Project
        {
            get { return Controller.Project; }
        }

        #region IObjectTree Members
        
        /// <summary>
        /// All four IObjectTree flags are constant true.
        /// </summary>
        public bool ShowDataTypes => true;
        public bool ShowParentNode => true;
        public bool ShowElementNode => true;
        public bool ShowChildNodes => true;

        #endregion
        /// <summary>
        /// Left-button double-click messages are not passed to default window processing, while
        /// every other message is.
        /// </summary>
        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            const int WM_LBUTTONDBLCLK = 0x0203;
            if (m.Msg != WM_LBUTTONDBLCLK)
                base.DefWndProc(ref m);
        }

        /// <summary>
        /// Editing is refused for the project node, any node named like a data-warehousing default
        /// folder (case-insensitive), any node that is neither a file nor a folder, and, in
        /// data-warehousing projects, folders whose text exactly matches a DwaFolders description.
        /// </summary>
        private void ProjectTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Node is ProjectNode || IsDwaDefaultFolder(e.Node.Text))
            {
                e.CancelEdit = true;
                return;
            }

            if (!(e.Node is FileNode) && !(e.Node is FolderNode))
            {
                e.CancelEdit = true;
                return;
            }
            
            if (e.Node is FolderNode && Project.ProjectFile.ProjectType == ProjectType.DataWareHousing)
            {
                foreach (var folder in EnumProcessor.GetDescriptions(typeof(DwaFolders)))
                {
                    if (e.Node.Text == folder)
                    {
                        e.CancelEdit = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for null or empty text, for a missing project or project file, and for
        /// projects of any other type. Otherwise it matches the text against each DwaFolders
        /// description, ignoring letter case.
        /// </summary>
        private bool IsDwaDefaultFolder(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;

            if (Project?.ProjectFile?.ProjectType == ProjectType.DataWareHousing)
            {
                foreach (var folder in EnumProcessor.GetDescriptions(typeof(DwaFolders)))
                {
                    if (string.Equals(text, folder, JaldaLinContext.CaseInsensitiveStringComparison))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The checks run in priority order. An expandable conditional-fill node fills and stops
        /// here. A conditional-fill node that is not expandable falls through to the ISupportsFill
        /// check, and then to the ObjectNode check, which needs Meta and NeedsFilling.
        /// </summary>
        private void ProjectTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node is ISupportsConditionalFill fillChildrenNode && fillChildrenNode.IsExpandable)
            {
                fillChildrenNode.Fill();
                return;
            }

            if (e.Node is ISupportsFill fillingNode)
            {
                fillingNode.Fill();
            }
            else if (e.Node is ObjectNode treeNode && treeNode.Meta != null && treeNode.NeedsFilling)
            {
                treeNode.FillNode(this);
            }
        }

        /// <summary>
        /// The empty override keeps the base AfterCheck behaviour from running.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            
        }

        /// <summary>
        /// Every check-box change is cancelled.
        /// </summary>
        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }
    
        protected override void EnterKeyPressed()
        {
            if (SelectedNode is FileNode fileNode)
            {
                Controller.OpenFile(fileNode.ItemFile);
            }
        }

        /// <summary>
        /// The label comes from SelectedNode, not from the node argument. Only a file or folder
        /// selection reaches the yes/no prompt, which shows the label and the item's name.
        /// Controller.Delete runs only on Yes.
        /// </summary>
        protected override void DeleteItem(ProjectBaseNode node)
        {
            var key = SelectedNode is FileNode
                            ? "file"
                            : SelectedNode is FolderNode
                                  ? "directory"
                                  : Localizable.Strings.Unknown;

            if (key == Localizable.Strings.Unknown)
                return;

            if (
                InfoBox.ShowYesNo(
                    this, string.Format(Localizable.Messages.Areyousureyouwanttodelete.Text, key, node.Item.Name)) ==
                DialogResult.Yes)
                Controller.Delete(node.Item);
        }

        /// <summary>
        /// Only folder and file nodes can start a drag. No drag starts if the controller returns no
        /// packet.
        /// </summary>
        private void ProjectTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if ((!(e.Item is FolderNode)) && (!(e.Item is FileNode)))
                return;

            var node = e.Item as ProjectBaseNode;
            if (node != null)
            {
                var packet = Controller.BuildProjectNodePacket(node.Item);
                if (packet != null)
                    DoDragDrop(packet, DragDropEffects.All);
            }
        }

        /// <summary>
        /// A move is allowed only for a project-node packet (without format conversion), a file
        /// drop or a diagram selection. Any other data gets no effect.
        /// </summary>
        protected override void OnDragOver(DragEventArgs evt)
        {
            evt.Effect = evt.Data.GetDataPresent(ProjectNodePacket.DragName, false)
                         || evt.Data.GetDataPresent(DataFormats.FileDrop)
                         || evt.Data.GetDataPresent(typeof(Northwoods.Go.GoSelection))
                             ? DragDropEffects.Move
                             : DragDropEffects.None;

            base.OnDragOver(evt);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            var treeControlMousePosition = new System.Drawing.Point(e.X, e.Y);
            treeControlMousePosition = PointToClient(treeControlMousePosition);
            // check the item that the mouse move over
            var targetNode = GetNodeAt(treeControlMousePosition);
        }
            
        /// <summary>
        /// The target folder is the node under the cursor if it is a folder, otherwise that node's
        /// parent. For example, dropping onto a file inside folder X targets X. A node outside the
        /// project tree, or one without a folder parent, ends the drop. The three data formats are
        /// checked in order: packet, then disk files, then diagram selection.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            TreeNode targetNode = GetTargetNode(drgevent);

            if (!(targetNode is ProjectBaseNode)) return;

            FolderNode targetFolder = (targetNode as FolderNode) ?? targetNode.Parent as FolderNode;
            if (targetFolder == null) return;

            if (drgevent.Data.GetDataPresent(ProjectNodePacket.DragName))
            {
                ProcessDragAndDrop(drgevent, targetFolder);
            }
            else if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                ProcessFileDragDrop(drgevent, targetFolder);
            }
            else if (drgevent.Data.GetDataPresent(typeof(Northwoods.Go.GoSelection)))
            {
                ProcessDiagramActionDragDrop(drgevent, targetFolder);
            }
        }

        private void ProcessFileDragDrop(DragEventArgs drgevent, FolderNode folder)
        {
            var fileList = drgevent.Data.GetData(DataFormats.FileDrop) as string[];
            Controller.AddExisting(folder.ItemFolder, fileList);
        }

        /// <summary>
        /// Only selections from a DiagramViewFlowBase view are handled. Each selected flow node
        /// with a non-shared item is saved to its own file. The file and action lists stay parallel
        /// by index, so the document can link each action to its file after the files are added to
        /// the project. Any exception is shown in an error box.
        /// </summary>
        private void ProcessDiagramActionDragDrop(DragEventArgs drgevent, FolderNode folderNode)
        {
            try
            {
                var folder = folderNode.ItemFolder;
                var fileList = new List<string>();
                var nodeList = new List<FlowDocumentItemAction>();
                var selection = (Northwoods.Go.GoSelection)drgevent.Data.GetData(typeof(Northwoods.Go.GoSelection));
                if (selection.View is DiagramViewFlowBase fv)
                {
                    var flowDocument = fv.FlowDocument;

                    foreach (var item in selection)
                    {
                        var action = (item as IFlowNode)?.Item;
                        if (action != null && !action.IsSharedItem)
                        {
                            var filePath = CreateActionFile(folder, action);
                            fileList.Add(filePath);
                            nodeList.Add(action);
                        }
                    }

                    Controller.AddExisting(folder, fileList.ToArray());
                    flowDocument.ChangeToSharedAction(nodeList.ToArray(), fileList.ToArray());
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Tries Name.sact, then Name1.sact, Name2.sact and so on. The counter is appended to the
        /// original name each time, so with Load.sact and Load1.sact present the result is
        /// Load2.sact. The action is saved before the path is returned.
        /// </summary>
        private string CreateActionFile(ProjectItemFolder folder, FlowDocumentItemAction action)
        {
            var folderPath = Project.GetPath(folder);
            var actionName = action.Name;
            var i = 1;
            string fileName;
            while (true)
            {
                fileName = FilePath.Combine(folderPath, actionName + ".sact");
                if (!FilePath.FileExists(fileName, null))
                    break;
                actionName = action.Name + i++;
            }

            FlowDocument.SaveAsSharedAction(fileName, action);
            return fileName;
        }

        /// <summary>
        /// The packet carries a tree path that resolves back to the dragged node. If it resolves to
        /// nothing, a null item is passed to Move.
        /// </summary>
        private void ProcessDragAndDrop(DragEventArgs drgevent, FolderNode targetFolder)
        {
            var packet = (ProjectNodePacket)drgevent.Data.GetData(ProjectNodePacket.DragName);

            var node = GetNode(packet.TreeNodePath);
            Controller.Move(((ProjectBaseNode) node)?.Item, targetFolder.Item);
        }

        /// <summary>
        /// Drag coordinates are in screen space, so they are converted to client coordinates before
        /// the hit test.
        /// </summary>
        private TreeNode GetTargetNode(DragEventArgs drgevent)
        {
            System.Drawing.Point location = PointToClient(new System.Drawing.Point(drgevent.X, drgevent.Y));
            return GetNodeAt(location);
        }

        private void ProjectTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node is FileNode fileNode)
            {
                Controller.OpenFile(fileNode.ItemFile);
            }
        }

        /// <summary>
        /// An edit that has already been cancelled, an unchanged label and an empty label all end
        /// here without a rename. Rename can adjust the name through ref, and the node shows the
        /// name the controller settled on. A failed rename restores the old label.
        /// </summary>
        private void ProjectTreeTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.CancelEdit)
                return;

            if (e.Node.Text == e.Label || string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            if (!(e.Node is FileNode) && !(e.Node is FolderNode))
                return;

            var newName = e.Label;

            if (!Controller.Rename((e.Node as ProjectBaseNode).Item, ref newName))
            {
                e.CancelEdit = true;
                return;
            }

            e.Node.Text = newName;
        }

        #region Popup Menu

        /// <summary>
        /// A null node gets no menu, and so does a node for which the builder returns no menu.
        /// </summary>
        protected override void ShowPopupMenu(TreeNode node)
        {
            if (node == null)
                return;

            var popupMenu = GetPopupMenu(node);
            popupMenu?.Show(this);
        }

        private PopupMenuBase GetPopupMenu(TreeNode node)
        {
            var builder = new ProjectMenuBuilder();
            return builder.BuildPopupMenu(node);
        }

        #endregion
    }
}
