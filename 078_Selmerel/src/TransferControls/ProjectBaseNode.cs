using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Versioning;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.ObjectTree;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Represents a node of <see cref="ProjectTree"/>
    /// </summary>
    public class ProjectBaseNode : TreeNode
    {
        /// <summary>
        /// Creates a node with text only and no Item; UpdateState does nothing for such nodes.
        /// </summary>
        public ProjectBaseNode(string text) : base(text){}

        /// <summary>
        /// Initializes a new instance of <see cref="ProjectBaseNode">node</see>
        /// </summary>
        /// <param name="item">File or folder item</param>
        public ProjectBaseNode(ProjectItem item) : base(item.Name)
        {
            Item = item;
            ToolTipText = item.TooltipText;
            ImageKey = SelectedImageKey = ImageKeyName;
        }

        internal ProjectTree ProjectTreeView => TreeView as ProjectTree;
        internal Project Project => ProjectTreeView?.Project;

        /// <summary>
        /// Gets or sets the item associated with the project tree node
        /// </summary>
        public ProjectItem Item { get; set; }

        /// <summary>
        /// Indicates if any child node is matched
        /// </summary>
        public bool IsChildMatched { get; set; }

        /// <summary>
        /// Returns image key of the <see cref="Item"/>
        /// </summary>
        protected virtual string ImageKeyName
        {
            get
            {
                if (Item == null)
                {
                    return string.Empty;
                }

                return ProjectIconManager.Instance.GetImageKey(Item.Name);
            }
        }

        /// <summary>
        /// Updates VC state and <see cref="StateImageIndex" /> and <see cref="ImageKey"/> to
        /// reflect the state of the <see cref="Item"/>
        /// </summary>
        public void UpdateState(bool recursive = true)
        {
            if (Item == null) return;

            // -1 means no state image. A state icon is only shown when the project is under
            // version control.
            int stateImageIndex = Project != null && Project.IsVersionControlled ? ProjectIconManager.Instance.GetVcImageIndex(Item.VcAction) : -1;
            // Properties are only written when the value changes, to avoid needless repaints.
            if (StateImageIndex != stateImageIndex)
            {
                StateImageIndex = stateImageIndex;
            }

            string image = ImageKeyName;
            if (Item.MissingOnDisk)
            {
                // A file missing on disk uses the "_Missing" form of its image key, for example
                // "Folder" becomes "Folder_Missing". That key must exist in the image list.
                image += "_Missing";
            }

            if (ImageKey != image)
            {
                ImageKey = SelectedImageKey = image;
            }

            if (recursive)
            {
                // The cast assumes every child is a ProjectBaseNode; any other node type makes the
                // cast throw.
                foreach (ProjectBaseNode node in Nodes)
                {
                    if (node != null)
                    {
                        node.UpdateState(true);
                    }
                }
            }

            // Nodes that are not yet attached to a tree skip the repaint.
            if (TreeView != null)
            {
                TreeView.Invalidate(this.Bounds);
                TreeView.Update();
            }
        }
    }

    /// <summary>
    /// Represents a node that will hold a dummy item till node is populated
    /// </summary>
    public class DummyNode : ProjectBaseNode
    {
        /// <summary>
        /// Placeholder child that makes the expand arrow appear before the real children are
        /// loaded.
        /// </summary>
        public DummyNode(string text) : base(text)
        {
        }
    }

    /// <summary>
    /// Represents a folder node in project tree
    /// </summary>
    public class FolderNode : ProjectBaseNode
    {
        public FolderNode(ProjectItemFolder folder, bool folderOnly = false, FileTypes expandableFileTypes = FileTypes.None) : base(folder)
        {
            this.ExpandableFileTypes = expandableFileTypes;
            this.FolderOnly = folderOnly;
            // Children are built in the constructor, so the whole folder subtree is built at once.
            AddMembers();
        }

        public bool FolderOnly;

        public FileTypes ExpandableFileTypes { get; private set; }

        /// <summary>
        /// Overrides the image key property to change folder image with the state 
        /// of node
        /// </summary>
        protected override string ImageKeyName => ProjectIconManager.Instance.GetFolderImageKey(this.IsExpanded);
            
        /// <summary>
        /// Folder item associated with the node
        /// </summary>
        public ProjectItemFolder ItemFolder { get => Item as ProjectItemFolder; set => Item = value; }

        /// <summary>
        /// Loads members of folders, i.e. files and sub folders
        /// </summary>
        public virtual void AddMembers()
        {
            foreach (ProjectItem item in this.ItemFolder.Members)
            {
                // The project file itself is never shown. When FolderOnly is set, files are
                // skipped and only subfolders are added.
                if (!item.IsProjectFile)
                {
                    //Check whether its a folder or a file
                    if (item is ProjectItemFolder)
                    {
                        Nodes.Add(CreateFolder(item as ProjectItemFolder));
                    }
                    else if (!FolderOnly)
                    {
                        Nodes.Add(new FileNode(item as ProjectItemFile, ExpandableFileTypes.HasFlag((item.Name).GetFileType())));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new member to child nodes of the folder
        /// </summary>
        /// <param name="item">Member item to be added</param>
        /// <param name="select">Indicates whether the tree node is selected after adding</param>
        /// <returns>New node for the member</returns>
        public ProjectBaseNode AddMember(ProjectItem item, bool select = false)
        {
            // Index of the new node in Nodes, used to return the node that was just added.
            var key = 0;

            // A file under a FolderOnly node is not shown, so no node is added for it.
            if (item is ProjectItemFile && FolderOnly)
            {
                return null;
            }

            if (item is ProjectItemFile)
            {
                var isExpandable = ExpandableFileTypes.HasFlag(item.Name.GetFileType());
                key = Nodes.Add(new FileNode(item as ProjectItemFile, isExpandable));
            }
            else
            {
                key = Nodes.Add(CreateFolder(item as ProjectItemFolder));
            }

            var node = Nodes[key] as ProjectBaseNode;
            if (select)
            {
                TreeView.SelectedNode = node;
            }

            return node;
        }

        /// <summary>
        /// Override point so subclasses can create their own folder node type for subfolders.
        /// </summary>
        protected virtual FolderNode CreateFolder(ProjectItemFolder folder)
        {
            return new FolderNode(folder, false, this.ExpandableFileTypes);
        }

        /// <summary>
        /// Finds a child node for the file or folder item
        /// </summary>
        /// <param name="item">Project item to find</param>
        /// <returns><see cref="ProjectBaseNode"/> holder for the item</returns>
        public ProjectBaseNode FindNode(ProjectItem item)
        {
            // Matches the same Item reference. Every child must be a ProjectBaseNode.
            foreach (ProjectBaseNode node in Nodes)
            {
                if (node.Item == item) return node;
            }
            return null;
        }

        /// <summary>
        /// Finds a child node for the file or folder item
        /// </summary>
        /// <param name="item">Project item to find</param>
        /// <returns><see cref="ProjectBaseNode"/> holder for the item</returns>
        public ProjectBaseNode FindNode(string item)
        {
            foreach (ProjectBaseNode node in Nodes)
            {
                if (node.Item.Name == item) return node;
            }
            return null;
        }

        internal void RemoveItem(ProjectItem item)
        {
            ProjectBaseNode node = FindNode(item);
            if (node != null) node.Remove();
        }
    }

    public class VcFolderNode : FolderNode
    {
        /// <summary>
        /// Always true for an empty folder, because children are only built by the base
        /// constructor. A dummy child is added so that the folder can still be expanded.
        /// </summary>
        public bool NeedsLoading = true;
        public VcFolderNode(VcItemFolder folder) : base(folder, true)
        {
            if (Nodes.Count == 0)
            {
                Nodes.Add(new DummyNode("Dummy"));
            }
            else
            {
                NeedsLoading = false;
            }
        }

        public VcItemFolder VcFolder => Item as VcItemFolder;

        protected override FolderNode CreateFolder(ProjectItemFolder folder)
        {
            return new VcFolderNode(folder as VcItemFolder);
        }

        /// <summary>
        /// Hides the base FindNode(string) and matches the node text instead of Item.Name.
        /// </summary>
        public ProjectBaseNode FindNode(string name)
        {
            return Nodes.Cast<ProjectBaseNode>().FirstOrDefault(node => node.Text == name);
        }
    }

    /// <summary>
    /// Represents a project file tree node
    /// </summary>
    public class FileNode : ProjectBaseNode, ISupportsConditionalFill
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FileNode"/>
        /// </summary>
        /// <param name="item">Project file item</param>
        /// <param name="isExpandable">Indicates if the file is expandable in project tree</param>
        public FileNode(ProjectItemFile item, bool isExpandable = false) : base(item)
        {
            IsExpandable = isExpandable;

            // An expandable file gets a dummy child so it shows an expand arrow; Fill replaces
            // that child later.
            if (isExpandable)
            {
                Nodes.Add(new DummyNode(item.Name));
            }
        }

        /// <summary>
        /// Project file item associated with the node
        /// </summary>
        public ProjectItemFile ItemFile 
        { 
            get => Item as ProjectItemFile;
            set => Item = value;
        }

        /// <summary>
        /// File path on disk in the file system
        /// </summary>
        public string FilePath
        {
            get
            {
                if (!(TreeView is ProjectTree tree)) return string.Empty;
                // Only a node inside a ProjectTree has a path; otherwise the path is an empty
                // string.
                return tree.Project.GetPath(Item);
            }
        }

        private bool _IsCurrent = false;

        /// <summary>
        /// Indicates if the file is current file, i.e. it is loaded on UI
        /// </summary>
        public bool IsCurrent
        {
            get => _IsCurrent;
            set
            {
                _IsCurrent = value;

                if (value)
                {
                    // The current file is shown in blue and other files in black; these colors are
                    // used instead of the tree's own colors.
                    ForeColor = Color.Blue;
                }
                else
                {
                    ForeColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// Depending on type of the document expands the file node by adding children nodes
        /// </summary>
        public void Fill()
        {
            try
            {
                // Only data models and flow documents get children. Every type in the list is left
                // as it is, and any other type is loaded as a flow document. Errors are shown to
                // the user instead of being thrown.
                switch (FilePath.GetFileType())
                {
                    case FileTypes.DataModel:

                        FillDataModel();
                        break;

                    case FileTypes.None:
                    case FileTypes.Txt:
                    case FileTypes.Excel:
                    case FileTypes.Xml:
                    case FileTypes.Report:
                    case FileTypes.Access:
                    case FileTypes.Sql:
                    case FileTypes.Csv:
                    case FileTypes.Json:
                    case FileTypes.Edi:
                    case FileTypes.Image:
                    case FileTypes.Log:
                    case FileTypes.Schema:
                    case FileTypes.Pdf:
                    case FileTypes.Word:
                    case FileTypes.Parquet:
                    case FileTypes.Avro:
                    case FileTypes.ApiDefinition:
                    case FileTypes.Certificate:
                    case FileTypes.Script:
                    case FileTypes.Cfg:
                    case FileTypes.Template:
                    case FileTypes.Archive:
                    case FileTypes.Other:
                        break;

                    default:

                        FillFlowDocument();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Indicates if a file node is expandable, i.e. it can be filled with sub item depending on the type of document, 
        /// e.g. File nodes of bank and data model are expandable. 
        /// A file node is expandable if it contains an instance of <see cref="DummyNode">dummy node item</see>
        /// </summary>
        public bool IsExpandable { get; private set; }

        /// <summary>
        /// Adds tables node to the file node
        /// </summary>
        private void FillDataModel()
        {
            Nodes.Clear();
            Nodes.Add(new DataModelEntitiesNode());
            Nodes.Add(new DataModelRelationshipsNode());
        }

        /// <summary>
        /// Adds actions to the mapping file node
        /// </summary>
        private void FillFlowDocument()
        {
            // The document is loaded before the old children are removed, so a load failure leaves
            // the dummy child in place.
            var flowDocument = FlowDocument.Load(FilePath);
            this.Nodes.Clear();

            foreach (var action in flowDocument.Actions)
            {
                ActionNode actionNode = new ActionNode(FilePath, action);
                Nodes.Add(actionNode);
            }
        }
    }

    /// <summary>
    /// Represents a tree node for action of the mapping
    /// </summary>
    public class ActionNode : ProjectBaseNode, ISupportsFill
    {
        private string _ImageKeyName;

        public ActionNode(string filePath, FlowDocumentItemAction action) : 
            base(action.Name)
        {
            ActionTemplateName = action.ActionTemplateName;
            ImageKey = SelectedImageKey = ImageKeyName;
            // A dummy child lets the action node be expanded; Fill replaces it with the action's
            // object tree.
            Nodes.Add(new DummyNode("Dummy"));
        }

        /// <summary>
        /// File path in the file system
        /// </summary>
        public string FilePath
        {
            get
            {
                // The path is taken from the parent file node. A detached action node therefore
                // gets an empty path.
                if (!(Parent is FileNode parent)) return string.Empty;
                return parent.FilePath;
            }
        }

        /// <summary>
        /// Name of the mapping action template
        /// </summary>
        public string ActionTemplateName { get; set; }

        protected override string ImageKeyName
        {
            get
            {
                // The image key is found once and then stored. An empty result is looked up again
                // on each call.
                if (string.IsNullOrEmpty(_ImageKeyName))
                {
                    _ImageKeyName = ProjectIconManager.Instance.GetActionImageKey(ActionTemplateName);
                }

                return _ImageKeyName;
            }
        }

        /// <summary>
        /// Adds sub nodes to the node by enumerating <see cref="IMetaObject"/> that represents the 
        /// mapping action
        /// </summary>
        public void Fill()
        {
            // The children are removed first, so after a failure or a missing action the node has
            // no children and no dummy.
            Nodes.Clear();

            try
            {
                FlowDocument doc = FlowDocument.Load(FilePath);
                // The file is loaded again, so an action renamed or removed since the tree was
                // filled is reported to the user.
                if (!doc.Actions.Contains(this.Text)) 
                {
                    InfoBox.ShowError(string.Format(Localization.Localizable.Messages.ActionP0NotFoundInDocument.Text, this.Text));
                    return;
                }
                
                IMetaObject rootMeta = doc.Actions[this.Text].ItemData.GetDisplayMeta();
                if (rootMeta == null)
                {
                    return;
                }

                ObjectNode root = new ObjectNode(this.Text, rootMeta);
                root.FillNode(TreeView as IObjectTree);

                // The children of a temporary ObjectNode are moved under this node; the ObjectNode
                // itself is not shown.
                foreach (TreeNode node in root.Nodes)
                {
                    Nodes.Add(node);
                }
            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }

    public class ProjectNode : FolderNode
    {
        public ProjectNode(Project project) : base(project.TopFolder, false, project.ExpandableFileTypes)
        {
        }

        /// <summary>
        /// The project root always uses the "Project" image key, whatever its expanded state.
        /// </summary>
        protected override string ImageKeyName => "Project";
    }
}
