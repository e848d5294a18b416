/*
 * Builds a WPF project tree whose nodes are filled lazily. Folder nodes create their child folder
 * and file nodes at construction. File, entity and relationships nodes start with a dummy child,
 * and their Fill clears it and adds the real children. ProjectBaseNodeWPF hooks Expanded on every
 * node and routes the event by the sender's type to Fill or FillNode. Data-model nodes get their
 * FilePath by casting their parent and asking it, up to a FileNodeWPF, which asks the
 * ProjectTreeWPF's project for the item's path. The Fill methods load data and then change
 * TreeItems inside the tree's Dispatcher.Invoke. Exceptions from loading are shown in an error box
 * instead of being rethrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A leaf node for one model attribute. The element's name is the node text, and its
    /// primary-key flag is copied once at construction.
    /// </summary>
    public class DataModelAttributeNode : ProjectBaseNodeWPF
    {
        public DataModelAttributeNode(IDbMetaElement element, TreeViewBaseWPF treeView)
            : base(element.Name, treeView)
        {
            IsPrimaryKey = element.IsPrimaryKey;
        }

        public bool IsPrimaryKey { get; set; }
    }


    /// <summary>
    /// A placeholder child lets the node be expanded before any entities exist. Fill clears the
    /// placeholder along with everything else.
    /// </summary>
    public class DataModelEntitiesNode : ProjectBaseNodeWPF,ISupportsFill
    {
        public DataModelEntitiesNode(TreeViewBaseWPF treeView)
            : base("Entities", treeView)
        {
            Add(new DummyNodeWPF("dummy",treeView));
        }
        /// <summary>
        /// Assumes the parent is a FileNodeWPF; any other parent type makes the cast throw. Without
        /// a parent it returns an empty path.
        /// </summary>
        public string FilePath
        {
            get
            {
               if (ParentNode != null)
                {
                    return ((FileNodeWPF)ParentNode).FilePath;
                }

               return string.Empty;
            }
        }
       /// <summary>
       /// Reloads the model from disk on every expansion and rebuilds one entity node per meta
       /// object. If Load or the cast in FilePath throws, the error is shown and the children,
       /// including the dummy, stay as they were.
       /// </summary>
       public void Fill()
        {
            DbDataModel model;
            try
            {
                model = DbDataModel.Load(FilePath);
                TreeView?.Dispatcher?.Invoke(() =>
                {
                    TreeItems.Clear();
                    foreach (DbMetaObject meta in model.MetaObjects)
                    {
                        Add(new DataModelEntityNode(meta, TreeView));
                    }
                });
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
            }
        }
    }

    public class DataModelEntityNode : ProjectBaseNodeWPF, ISupportsFill
    {
        public DataModelEntityNode(DbMetaObject meta, TreeViewBaseWPF treeView)
            : base(meta.Name, treeView)
        {
            Add(new DummyNodeWPF("dummy", treeView));
        }
        public string FilePath
        {
            get
            {
                if (ParentNode != null)
                {
                    return ((DataModelEntitiesNode)ParentNode).FilePath;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Finds this entity in the reloaded model by its own Text. If the model no longer has it,
        /// the node is left with no children at all, because the dummy was already cleared.
        /// </summary>
        public void Fill()
        {
            DbDataModel model;
            try
            {
                model = DbDataModel.Load(FilePath);
                TreeView?.Dispatcher?.Invoke(() =>
                {
                    TreeItems.Clear();
                    if (!model.MetaObjects.Contains(Text))
                    {
                        return;
                    }
                    foreach (DbMetaElement element in model.MetaObjects[Text].Elements)
                    {
                        Add(new DataModelAttributeNode(element, TreeView));
                    }
                });
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
            }
        }
    }


    /// <summary>
    /// The text joins the field's parent and child element names. For example, "Id" and "OrderId"
    /// give "Id-&gt;OrderId". It has no dummy and no Fill, so it is always a leaf.
    /// </summary>
    public class DataModelRelationshipKeyNode : ProjectBaseNodeWPF
    {
        public DataModelRelationshipKeyNode(DbRelationshipField field, TreeViewBaseWPF treeView)
            : base(field.ParentElementName + "->" + field.ChildElementName, treeView)
        {
        }
        public string FilePath
        {
            get
            {
                if (ParentNode != null)
                {
                    return ((DataModelRelationshipNode)ParentNode).FilePath;
                }

                return string.Empty;
            }
        }
    }

    public class DataModelRelationshipNode : ProjectBaseNodeWPF
    {
        /// <summary>
        /// Unlike the entity nodes, this node creates its key-field children at once in the
        /// constructor. The node text is the parent alias, and the header shows
        /// "ParentObject-&gt;ChildObject".
        /// </summary>
        public DataModelRelationshipNode(DbRelationship relationship, TreeViewBaseWPF treeView)
            : base(relationship.ParentAlias, treeView)
        {
            HeaderText = relationship.ParentObjectName + "->" + relationship.ChildObjectName;
            foreach (DbRelationshipField field in relationship.Fields)
            {
                Add(new DataModelRelationshipKeyNode(field, treeView));
            }
        }
        public string FilePath
        {
            get
            {
                if (ParentNode != null)
                {
                    return ((DataModelRelationshipsNode)ParentNode).FilePath;
                }

                return string.Empty;
            }
        }
    }

    public class DataModelRelationshipsNode : ProjectBaseNodeWPF,ISupportsFill
    {
        public DataModelRelationshipsNode(TreeViewBaseWPF treeView)
            : base("Relationships", treeView)
        {
            Add(new DummyNodeWPF("dummy", treeView));
        }
        public string FilePath
        {
            get
            {
                if (ParentNode != null)
                {
                    return ((FileNodeWPF)ParentNode).FilePath;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Same pattern as the entities node: reload the model, clear the dummy, then add one node
        /// per relationship.
        /// </summary>
        public void Fill()
        {
            DbDataModel model;
            try
            {
                model = DbDataModel.Load(FilePath);
                TreeView?.Dispatcher?.Invoke(() =>
                {
                    TreeItems.Clear();
                    foreach (DbRelationship relation in model.Relationships)
                    {
                        Add(new DataModelRelationshipNode(relation, TreeView));
                    }
                });
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
            }
        }
    }


    /// <summary>
    /// A placeholder child that Fill methods remove by clearing TreeItems.
    /// </summary>
    public class DummyNodeWPF : ProjectBaseNodeWPF
    {
        public DummyNodeWPF(string text, TreeViewBaseWPF treeView)
            : base(text, treeView)
        {}
    }

    public class FileNodeWPF : ProjectBaseNodeWPF, ISupportsConditionalFill
    {
        private bool _IsCurrent;

        public FileNodeWPF(ProjectItemFile item, TreeViewBaseWPF treeView, bool isExpandable = false)
        : base(item, treeView)
        {
            // The non-short-circuit & evaluates both sides. A node is expandable only when its
            // item is not flagged missing and the caller asked for expansion.
            IsExpandable = DoesFileExistOnDisk() & isExpandable;

            if (IsExpandable)
            {
                Add(new DummyNodeWPF(item.Name, treeView));
            }
        }

        /// <summary>
        /// Checks the item's MissingOnDisk flag rather than the file system. Item is already set by
        /// the base constructor when this runs.
        /// </summary>
        private bool DoesFileExistOnDisk()
        {
            return !Item.MissingOnDisk;
        }

        public ProjectItemFile ItemFile
        {
            get { return Item as ProjectItemFile; }
            set { Item = value; }
        }

        /// <summary>
        /// Returns an empty path when the tree is not a ProjectTreeWPF or has no project.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (!(TreeView is ProjectTreeWPF))
                    return string.Empty;

                return ((ProjectTreeWPF)TreeView)?.Project?.GetPath(Item) ?? string.Empty;
            }
        }

        public bool IsCurrent
        {
            get { return _IsCurrent; }
            // The current file is shown in blue; every other file is shown in black.
            set
            {
                _IsCurrent = value;
                if (value)
                    Foreground = Brushes.Blue;
                else
                    Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// A model document first gets an actions node. When that node holds no actions it is
        /// removed again and the entities and relationships nodes are added instead.
        /// </summary>
        private void FillDataModel()
        {
            TreeView?.Dispatcher?.Invoke(() =>
            {
                TreeItems.Clear();
                InsertActionsNode();
                // The actions node is kept only if its own Fill produced child nodes. Otherwise
                // the tree is cleared again and replaced with the model nodes.
                if (TreeItems.OfType<FlowActionsNodeWPF>().Any(node => node.TreeItems.Count != 0))
                {
                    return;
                }

                TreeItems.Clear();
                Add(new DataModelEntitiesNode(TreeView));
                Add(new DataModelRelationshipsNode(TreeView));
            });
        }

        /// <summary>
        /// With an action list, the node shows those actions. Without one, it uses the constructor
        /// that leaves its action list null.
        /// </summary>
        private void InsertActionsNode(FlowDocumentActionList actions = null)
        {
            if (actions != null)
            {
                FlowActionsNodeWPF flowActionsNodeWPF  = new FlowActionsNodeWPF(Localizable.Menu.FlowActionsNode,
                    actions, FilePath, TreeView);
                AddActionsNode(flowActionsNodeWPF);
                return;
            }

            FlowActionsNodeWPF flowActionsNode = new FlowActionsNodeWPF(Localizable.Menu.FlowActionsNode,
                FilePath, TreeView);
            AddActionsNode(flowActionsNode);
        }

        /// <summary>
        /// The node joins TreeItems before it is filled. Fill relies only on the FilePath given to
        /// the constructor.
        /// </summary>
        private void AddActionsNode(FlowActionsNodeWPF objectsNode)
        {
            TreeItems.Add(objectsNode);
            objectsNode.Fill();
        }


        /// <summary>
        /// Returns early when the file is missing, leaving the dummy child in place. The document
        /// is loaded before the Dispatcher.Invoke, and only tree changes run inside it.
        /// </summary>
        private void FillFlowDocument()
        {
            if (!FilePath.FileExists())
                return;

            var document = FlowDocument.Load(FilePath);

            TreeView?.Dispatcher?.Invoke(() =>
            {
                TreeItems.Clear();
                // The catalog node comes before the actions node, and only when the current
                // package licenses "Catalog".
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
                {
                    InsertCatalogNode(FilePath);
                }
                InsertActionsNode(document.Actions);

                // Per-action nodes are added directly here only when neither a catalog node nor an
                // actions node was inserted above.
                if (TreeItems.Count != 0)
                {
                    return;
                }
                foreach (FlowDocumentItemAction action in document.Actions)
                {
                    var flowActionNode2 = new ActionNodeWPF(FilePath, action, TreeView);
                    Add(flowActionNode2);
                }
            });
        }

        /// <summary>
        /// The catalog path is derived from the flow document's path. If that file does not exist,
        /// nothing is added.
        /// </summary>
        private void InsertCatalogNode(string filePath)
        {
            string catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);

            if (!Selmerel.Core.FilePath.FileExists(catalogFilePath, null))
            {
                return;
            }

            // The child's item is built from this node's item and then given the catalog file's
            // name. Because the constructor's isExpandable is left false, the catalog node gets no
            // dummy and cannot fill.
            var file = new ProjectItemFile(ItemFile);
            file.Name = Selmerel.Core.FilePath.GetFileName(catalogFilePath);

            FileNodeWPF node = new FileNodeWPF(file, TreeView);
            Add(node);
        }

        /// <summary>
        /// Replaces the first catalog-type child with one rebuilt from the current FilePath. The
        /// new node is appended at the end rather than at the old position.
        /// </summary>
        public void ReassignCatalogNode()
        {
            foreach (var item in TreeItems)
            {
                if (item is FileNodeWPF node && node.Item != null && node.Item.Name.GetFileType() == FileType.Catalog)
                {
                    TreeItems.Remove(node);
                    InsertCatalogNode(FilePath);
                    // Leaving the loop right after removing is required, because changing
                    // TreeItems during foreach would break the enumeration.
                    break;
                }
            }
        }

        public bool IsExpandable { get; }

        /// <summary>
        /// The file type of FilePath picks the filler. Model documents get FillDataModel. The
        /// listed plain types leave TreeItems untouched, so a .xml file keeps whatever children it
        /// has. Every other type is treated as a flow document.
        /// </summary>
        public void Fill()
		{
			try
			{
                var extension = FilePath.GetFileType();

                switch (extension)
                {
                    case FileType.ModelDocument:
                        FillDataModel();
                        break;
                    case FileType.All:
                    case FileType.AgencyData:
                    case FileType.SelmerelDataModel:
                    case FileType.BigFile:
                    case FileType.CCharp:
                    case FileType.DbTemplate:
                    case FileType.DelimitedPositional:
                    case FileType.Excel:
                    case FileType.Flat:
                    case FileType.H:
                    case FileType.Hprm:
                    case FileType.Js:
                    case FileType.MultiFlat:
                    case FileType.MultiXml:
                    case FileType.NativeExe:
                    case FileType.Paradox:
                    case FileType.Positional:
                    case FileType.PositionalTemplate:
                    case FileType.RecordConfiguration:
                    case FileType.Report:
                    case FileType.Sqlite:
                    case FileType.Txt:
                    case FileType.Tsql:
                    case FileType.Tss:
                    case FileType.Word:
                    case FileType.Xml:
                    case FileType.Xslt:
                    case FileType.Yaml:
                        break;
                    default:
                        FillFlowDocument();
                        break;
                }

			}
			catch (Exception ex)
			{
                InfoBoxWPF.ShowError(ex);
			}
		}
    }

    public class FlowActionsNodeWPF : ProjectBaseNodeWPF, ISupportsFill
    {
        /// <summary>
        /// Stays null when the node is built with the path-only constructor.
        /// </summary>
        private FlowDocumentActionList _Actions;
        public string FilePath;
        public bool IsExpandable;
        private string _DesignName = Localizable.Menu.FlowActionsNode;


        public FlowActionsNodeWPF(string name, FlowDocumentActionList actions, string filePath, TreeViewBaseWPF treeView)
            : base(name, treeView)
        {
            // A null action list becomes an empty list here; the path-only constructor leaves
            // _Actions null.
            _Actions = actions ?? new FlowDocumentActionList();
            FilePath = filePath;

            ImageKey = Localizable.Images.ActionsNode;
            CanEdit = false;
        }

        public FlowActionsNodeWPF(string name, string filepath, TreeViewBaseWPF treeView)
        : base(name, treeView)
        {
            FilePath = filepath;

            ImageKey = Localizable.Images.ActionsNode;
            CanEdit = false;
        }

        /// <summary>
        /// Returns when the file does not exist. It uses the same list of non-flow file types as
        /// FileNodeWPF.Fill, so only other types fill.
        /// </summary>
        public void Fill()
        {
            if (!Selmerel.Core.FilePath.FileExists(FilePath, null))
                return;

            try
            {
                var fileType = Selmerel.Core.FilePath.GetFileType(FilePath);
                switch (fileType)
                {
                    case FileType.All:
                    case FileType.AgencyData:
                    case FileType.SelmerelDataModel:
                    case FileType.BigFile:
                    case FileType.CCharp:
                    case FileType.DbTemplate:
                    case FileType.DelimitedPositional:
                    case FileType.Excel:
                    case FileType.Flat:
                    case FileType.H:
                    case FileType.Hprm:
                    case FileType.Js:
                    case FileType.MultiFlat:
                    case FileType.MultiXml:
                    case FileType.NativeExe:
                    case FileType.Paradox:
                    case FileType.Positional:
                    case FileType.PositionalTemplate:
                    case FileType.RecordConfiguration:
                    case FileType.Report:
                    case FileType.Sqlite:
                    case FileType.Txt:
                    case FileType.Tsql:
                    case FileType.Tss:
                    case FileType.Word:
                    case FileType.Xml:
                    case FileType.Xslt:
                    case FileType.Yaml:
                        break;
                    default:
                        FillFlowDocument();
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void FillFlowDocument()
        {
            // Off the UI thread, the method re-runs itself through Dispatcher.Invoke and returns.
            // When TreeView or Dispatcher is null, the result is null rather than false, so the
            // method runs on the current thread.
            if (TreeView?.Dispatcher?.CheckAccess() is false)
            {
                TreeView.Dispatcher.Invoke(FillFlowDocument);
                return;
            }

            TreeItems.Clear();
            // Without an action list, the node ends up empty after the clear.
            if (_Actions != null)
            {
                foreach (FlowDocumentItemAction action in _Actions)
                {
                    var flowActionNode2 = new ActionNodeWPF(FilePath, action, TreeView);
                    Add(flowActionNode2);
                }
            }
        }
    }

    public class FolderNodeWPF : ProjectBaseNodeWPF
    {
        /// <summary>
        /// AddMembers runs inside this constructor. In a derived class it runs before the derived
        /// constructor body, so overrides such as CreateFolder see children added before their own
        /// constructor code runs.
        /// </summary>
        public FolderNodeWPF(ProjectItemFolder folder, TreeViewBaseWPF treeView, bool folderOnly = false, FileType[] expandableFileTypes = null)
            : base(folder, treeView)
        {
            // A null list becomes an empty array so that Contains in AddMembers and AddMember can
            // be called safely.
            ExpandableFileTypes = expandableFileTypes ?? [];
            FolderOnly = folderOnly;
			AddMembers();
		}

		public FileType[] ExpandableFileTypes { get; }

		public bool FolderOnly;

		protected override string ImageKeyName => ProjectIconManager.Instance.GetFolderImageKey(IsExpanded);

		public ProjectItemFolder ItemFolder
        {
            get { return Item as ProjectItemFolder; }
            set { Item = value; }
        }

        /// <summary>
        /// Project files and catalog documents are skipped. Folders are always added, and files are
        /// added unless FolderOnly is set. A file node is expandable only when its type is in
        /// ExpandableFileTypes.
        /// </summary>
        public virtual void AddMembers()
        {
            foreach (ProjectItem item in ItemFolder.Members)
            {
                if (!item.IsProjectFile && !item.Name.IsCatalogDocument())
                {
                    if (item is ProjectItemFolder folder)
                    {
                        Add(CreateFolder(folder));
                    }
                    else if (!FolderOnly)
                    {
						var isExpandable = ExpandableFileTypes.Contains(item.Name.GetFileType());

						Add(new FileNodeWPF(item as ProjectItemFile, TreeView, isExpandable));
					}
                }
            }
        }

        /// <summary>
        /// Appends the item at the end and returns the new node. A file passed in folder-only mode
        /// is not shown, so no node is added and null is returned.
        /// </summary>
        public ProjectBaseNodeWPF AddMember(ProjectItem item, bool select = false)
        {
            var index = 0;
            if (item is ProjectItemFile && FolderOnly)
            {
                return null;
            }

            if (item is ProjectItemFile file)
            {
				var isExpandable = ExpandableFileTypes.Contains(file.Name.GetFileType());
				Add(new FileNodeWPF(file, TreeView, isExpandable));
				index = (TreeItems.Count - 1);
            }
            else
            {
                Add(CreateFolder((ProjectItemFolder)item));
                index = (TreeItems.Count - 1);
            }

            // The new node is always the last child, so index is Count - 1 in both branches.
            var node = TreeItems[index] as ProjectBaseNodeWPF;
            if (select && TreeView != null)
                TreeView.SelectedNode = node;

            return node;
        }

        /// <summary>
        /// Subfolders inherit ExpandableFileTypes. The folderOnly argument is not passed, so it
        /// takes its default of false.
        /// </summary>
        protected virtual FolderNodeWPF CreateFolder(ProjectItemFolder folder)
        {
            return new FolderNodeWPF(folder, TreeView, expandableFileTypes: ExpandableFileTypes);
        }

        /// <summary>
        /// Searches only direct children by reference. The foreach casts each child to
        /// ProjectBaseNodeWPF.
        /// </summary>
        public ProjectBaseNodeWPF FindNode(ProjectItem item)
        {
            foreach (ProjectBaseNodeWPF node in TreeItems)
            {
        	    if (node.Item == item)
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Matches direct children by Item.Name and skips nodes with no Item. It returns the first
        /// match or null.
        /// </summary>
        public ProjectBaseNodeWPF FindNode(string item)
        {
            foreach (ProjectBaseNodeWPF node in TreeItems)
            {
                if (node.Item?.Name == item)
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Does nothing when no child holds the item.
        /// </summary>
        internal void RemoveItem(ProjectItem item)
        {
            var node = FindNode(item);
            node?.Remove();
        }
    }

    public class ProjectBaseNodeWPF : TreeViewNodeViewModel
    {
        public ProjectBaseNodeWPF(string text, TreeViewBaseWPF treeView)
            : base(text, treeView)
        {
            // Every node handles its own Expanded event, so lazy filling works at any depth of the
            // tree.
            Expanded += ProjectTree_BeforeExpand;

            // Falls back to the text as tooltip only when no tooltip is set yet. The item
            // constructor then overwrites it.
            ToolTip ??= text;
        }

        public ProjectBaseNodeWPF(ProjectItem item, TreeViewBaseWPF treeView)
            : this(item.Name, treeView)
        {
            Item = item;

            ToolTip = item.TooltipText ?? item.Name;
            // The virtual ImageKeyName is read during construction, so overrides such as the
            // folder's IsExpanded-based key or the project's fixed key take effect.
            ImageKey = ImageKeyName;
        }

        /// <summary>
        /// The first matching case wins. A conditional-fill node fills only while IsExpandable is
        /// true. An ObjectNode is filled on the dispatcher only when it has Meta and still needs
        /// filling.
        /// </summary>
        private void ProjectTree_BeforeExpand(object sender, RoutedEventArgs e)
        {
            switch (sender)
            {
                case ISupportsConditionalFill { IsExpandable: true } supportsConditionalFill:
                    supportsConditionalFill.Fill();
                    break;
                case ISupportsFill supportsFill:
                    supportsFill.Fill();
                    break;
                case ObjectNode { Meta: not null, NeedsFilling: true } oNode:
                    TreeView?.Dispatcher?.Invoke(() => oNode.FillNode(TreeView as BaseControls.Common.IObjectTree));
                    break;
            }
        }

        internal ProjectTreeWPF ProjectTreeView => TreeView as ProjectTreeWPF;

        internal Project Project => ProjectTreeView?.Project;

        public ProjectItem Item { get; set; }

        public bool IsChildMatched { get; set; }

        protected virtual string ImageKeyName
        {
            get
            {
                if (Item == null)
                    return string.Empty;


                return ProjectIconManager.Instance.GetImageKey(Item.Name);
            }
        }

        /// <summary>
        /// Image key example: a base key "flow" becomes "flow_Missing" when the item is missing on
        /// disk, and the tooltip becomes the missing-file message. ImageKey is assigned only when
        /// it changes. The recursive call uses the default true, so the whole subtree is updated.
        /// </summary>
        public void UpdateState(bool recursive = true)
        {
            if (Item == null)
                return;

            GetTree(this);

            if (Project is { IsVersionControlled: true })
                ProjectIconManager.Instance.GetVcImageIndex(Item.VcAction);

            var type = ImageKeyName;

            if (Item.MissingOnDisk)
            {
                type += "_Missing";
                ToolTip = Localizable.Messages.FileIsMissing.Text;
            }

            if (ImageKey != type)
                ImageKey = type;

            if (recursive)
            {
                foreach (ProjectBaseNodeWPF node in TreeItems)
                {
                    node?.UpdateState();
                }
            }
        }
    }

    public class ProjectNodeWPF : FolderNodeWPF
    {
        /// <summary>
        /// The root node shows the project's top folder with files included, and uses the project's
        /// list of expandable file types.
        /// </summary>
        public ProjectNodeWPF(Project project, TreeViewBaseWPF treeView)
            : base(project.TopFolder, treeView, false, project.ExpandableFileTypes)
        {}

        protected override string ImageKeyName => Localizable.Strings.Project1;
    }

    public class VcFolderNodeWPF : FolderNodeWPF
    {
        public bool NeedsLoading = true;

        /// <summary>
        /// The folder is built in folder-only mode, so only subfolders are added. If there are
        /// none, a dummy marks it for loading. If there are some, NeedsLoading becomes false.
        /// </summary>
        public VcFolderNodeWPF(VcItemFolder folder, TreeViewBaseWPF treeView)
            : base(folder, treeView, true)
        {
            if (TreeItems.Count == 0)
            {
                Add(new DummyNodeWPF("Dummy", treeView));
            }
            else
            {
                NeedsLoading = false;
            }
        }

        public VcItemFolder VcFolder => Item as VcItemFolder;

        /// <summary>
        /// Nested folders stay version-control folders. The cast throws if a member folder is not a
        /// VcItemFolder.
        /// </summary>
        protected override FolderNodeWPF CreateFolder(ProjectItemFolder folder)
        {
            return new VcFolderNodeWPF((VcItemFolder)folder, TreeView);
        }

        /// <summary>
        /// Unlike the base FindNode(string), this matches on node Text instead of Item.Name. It
        /// returns the first direct child that matches, or null.
        /// </summary>
        public ProjectBaseNodeWPF FindNode(string name)
        {
            return TreeItems.Cast<ProjectBaseNodeWPF>().FirstOrDefault(node => node.Text == name);
        }
    }
}
