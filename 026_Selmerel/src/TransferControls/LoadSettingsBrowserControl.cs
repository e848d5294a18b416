/*
 * Shows the destination data model of a load-settings document as a tree grouped by entity type,
 * and paints next to each entity and element the source it is mapped from in the attached sync
 * map's settings. FillBrowser rebuilds the tree only when the selected IDE document is a
 * load-settings document. SetTreeControl wires the tree's events and UnRegisterEvents detaches
 * them before each rebuild. Tree_BuildByEntityType records each type's group node index in
 * _entityTypeVals, which both the build loop and GetEntityNode use to place entity nodes. Painting
 * reads the settings through _Entities, so SyncMapControl must be assigned before the tree draws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class LoadSettingsBrowserControl : ModelBrowserBaseControl
    {
        /// <summary>
        /// Maps each entity type to the index of its group node in Tree.TreeNodes. Only the four
        /// types listed in Tree_BuildByEntityType are keys, so looking up any other type throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<DataModelEntityType, int> _entityTypeVals = new Dictionary<DataModelEntityType, int>();
        /// <summary>
        /// Set by HasDifferentTypes to whether the scanned nodes included at least one entity node.
        /// </summary>
        private bool _isAllEntityNodes;

        public const string IdeName = "DatamodelBrowser";
        private SyncMapControl _syncMapControl;
        private IContainer components;

        public LoadSettingsBrowserControl()
        {
        }

        public SyncMapControl SyncMapControl
        {
            get { return _syncMapControl; }
            // The new control's destination model is pushed into the tree only if a tree already
            // exists. Element nodes created later in Tree_ElementsAdding are built against
            // Tree.CurrentDbDataModel.
            set
            {
                _syncMapControl = value;
                if (Tree != null)
                {
                    Tree.CurrentDbDataModel = SyncMapControl.SyncSettings?.DestinationDataModel;
                }
            }
        }
        
        public DataModelSyncSetting SyncSetting
        {
            get { return _syncMapControl?.SyncSettings; }
            // DoRefresh is cleared before the settings are assigned, and it is not set back here.
            // The setter dereferences _syncMapControl directly, so SyncMapControl has to be
            // assigned first.
            set
            {
                _syncMapControl.DoRefresh = false;
                _syncMapControl.SyncSettings = value;
            }
        }

        /// <summary>
        /// Null when the map control has no settings; GetMappedEntity returns no mapping in that
        /// case.
        /// </summary>
        private DataModelSyncEntityList _Entities => SyncMapControl.SyncSettings?.Entities;

        /// <summary>
        /// The menu opens only if every node in e.Nodes is a root node. A single node with a parent
        /// returns before any menu is built from the current sync settings.
        /// </summary>
        private void Tree_PopupMenuOpen(DataModelBrowserTreeEventArgs e)
        {
            foreach (var item in e.Nodes)
            {
                var baseNode = (TreeNode)item;
                if (baseNode.Parent != null)
                {
                    return;
                }
            }


            var loadSettingWorkspaceTreePopupMenuBuilder = new LoadSettingsPopupMenuBuilder();
            var popupMenu = loadSettingWorkspaceTreePopupMenuBuilder.GetEntityPopupMenu(SyncMapControl.SyncSettings);
            popupMenu?.Show(this);
        }

        /// <summary>
        /// Stops at the first point where both kinds have been seen. For example, [EntityNode,
        /// ElementNode] returns true after two nodes, while [ElementNode] returns false and leaves
        /// _isAllEntityNodes false.
        /// </summary>
        private bool HasDifferentTypes(NodesCollection nodes)
        {
            bool hasSourceNode = false;
            bool hasElementNode = false;
            bool hasDifferentTypes = false;

            foreach (TreeNode node in nodes)
            {
                if (node is EntityNode)
                {
                    hasSourceNode = true;
                }
                else if (node is ElementNode)
                {
                    hasElementNode = true;
                }
                if (hasSourceNode && hasElementNode)
                {
                    hasDifferentTypes = true;
                    break;
                }
            }
            _isAllEntityNodes = hasSourceNode;
            return hasDifferentTypes;
        }

        void Tree_BuildByEntityType(object sender, EventArgs e)
        {
            ModelBrowserBaseTree tree = sender as ModelBrowserBaseTree;

            if (tree != null)
            {
                DataModelEntityType[] types =
                {
                    DataModelEntityType.Entity, DataModelEntityType.Fact, DataModelEntityType.Dimension, DataModelEntityType.Artificial
                };

                // One group node per type, and each node's array index equals its position in
                // types, so Entity is 0 and Fact is 1.
                tree.TreeNodes = new BaseNode[types.Length];
                // Cleared so that a repeated build does not throw on a duplicate key in Add.
                _entityTypeVals.Clear();

                for (int counter = 0; counter < types.Length; counter++)
                {
                    DataModelEntityType entityType = types[counter];
                    EntityTypeNode entityTypeNode = new EntityTypeNode(entityType);
                    // Group nodes nest under the entity top node when the tree has one; otherwise
                    // they become root nodes.
                    var topNode = tree.GetEntityTopNode();

                    if (topNode != null)
                    {
                        topNode.Nodes.Add(entityTypeNode);
                    }
                    else
                    {
                        tree.Nodes.Add(entityTypeNode);
                    }

                    tree.TreeNodes[counter] = entityTypeNode;
                    _entityTypeVals.Add(entityType, counter);
                }

                // Adding entities to its corresponding parent node
                foreach (FlowDocumentItemAction action in ((FlowDocument)tree.CurrentDataModelDocument).Actions)
                {
                    // Only actions whose item data is an entity table get a node; all other
                    // actions are skipped.
                    DataModelItemDataEntityTable data = action.ItemData as DataModelItemDataEntityTable;

                    if (data != null)
                    {
                        // For example, a Fact table maps to index 1 and is added under the Fact
                        // group node.
                        BaseNode node = tree.TreeNodes[_entityTypeVals[data.EntityType]];
                        tree.AddNodeToParent(node, action);
                    }
                }

                // Expanding all nodes
                foreach (var node in tree.TreeNodes)
                {
                    // Expanding raises the tree's after-expand handling, and
                    // Tree_HandleAfterExpand repaints in response.
                    node.Expand();
                }
            }
        }

        /// <summary>
        /// Returns the group node for the table's entity type, or null for non-table data or before
        /// the group nodes exist.
        /// </summary>
        protected override BaseNode GetEntityNode(IFlowItemData itemData)
        {
            DataModelItemDataEntityTable dmData = itemData as DataModelItemDataEntityTable;

            if (dmData != null && Tree.TreeNodes != null)
            {
                return Tree.TreeNodes[_entityTypeVals[dmData.EntityType]];
            }

            return null;
        }

        protected override void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            // For a load-settings document, the browser is shown and the workflow toolbox hidden;
            // any other document hides the browser.
            if (IsValidDocument())
            {
                DockWindows.Activate("LoadSettingsBrowser", true);
                DockWindows.Hide("WorkflowToolbox");
            }

            else
            {
                DockWindows.Hide("LoadSettingsBrowser");
            }
            base.IdeManager_SelectedDocumentChanged(sender, e);
        }

        protected override void FillBrowser()
        {
            // The browser is hidden and cleared first, so an invalid document leaves it hidden and
            // empty.
            CurrentDocument = null;
            Visible = false;

            if (!IsValidDocument())
            {
                return;
            }

            if (Tree != null)
            {
               // Detaches the previous tree's handlers and removes it from panelTree, so the
               // discarded tree stops calling into this control.
               UnRegisterEvents();
            }

            CurrentDocument = new DocumentWindowDataModelBase();
            SetTreeControl();
            ShowEntitiesOnly(true);

            SetConnectionText();
            BuildToolbar();
            // Shown again only after the tree, title and toolbar are all built.
            Visible = true;
        }

        private void SetTreeControl()
        {
            Tree = CurrentDocument.CreateDataModelBrowserTree();
            Tree.CanRenameNode = false;
            Tree.SkipSystemDimensions = true;
            Tree.Dock = DockStyle.Fill;
            // OwnerDrawText hands the painting of each node's text to Tree_DrawNode.
            Tree.DrawMode = TreeViewDrawMode.OwnerDrawText;

            panelTree.Controls.Add(Tree);
            // Every handler added here is removed in UnRegisterEvents, so a new handler needs a
            // matching removal there.
            Tree.ElementsAdding += Tree_ElementsAdding;
            Tree.DrawNode += Tree_DrawNode;
            Tree.HandleAfterExpand += Tree_HandleAfterExpand;
            Tree.DoubleClick += DataModelBrowserTreeDoubleClick;

            Tree.OnNodeClick += DataModelBrowserTreeNodeClick;
            Tree.BuildByEntityType += Tree_BuildByEntityType;
            Tree.PopupMenuOpen += Tree_PopupMenuOpen;
            Tree.EntitySelectionChanged += Tree_EntityChanged;
            Tree.HandleAfterBuild += Tree_AfterBuildTree;
        }

        private void Tree_AfterBuildTree(object sender, EventArgs e)
        {
            // Clears the entity selection only after the first build while LoadOnce is set, then
            // refreshes the toolbar state.
            if (LoadOnce)
            {
                Tree.SetEntity(null);
                LoadOnce = false;
                RefreshEnabledDisabled();
            }
        }

        private void Tree_EntityChanged(DataModelBrowserTreeEventArgs args)
        {
            // Passes the selected entity name on to the map control, if one is attached.
            SyncMapControl?.SetEntity(args.EntityName);
        }

        private void UnRegisterEvents()
        {
            Tree.ElementsAdding -= Tree_ElementsAdding;
            Tree.DrawNode -= Tree_DrawNode;
            Tree.HandleAfterExpand -= Tree_HandleAfterExpand;
            Tree.DoubleClick -= DataModelBrowserTreeDoubleClick;

            Tree.OnNodeClick -= DataModelBrowserTreeNodeClick;
            Tree.BuildByEntityType -= Tree_BuildByEntityType;
            Tree.PopupMenuOpen -= Tree_PopupMenuOpen;
            Tree.EntitySelectionChanged -= Tree_EntityChanged;
            Tree.HandleAfterBuild -= Tree_AfterBuildTree;
            panelTree.Controls.Remove(Tree);
            Tree = null;
        }

        private void Tree_HandleAfterExpand(object sender, EventArgs e)
        {
            // Repaints so that newly visible children get their owner-drawn mapping suffix.
            Tree.Invalidate();
        }

        /// <summary>
        /// Draws the node text, then the mapped source in gray just after it, and stores the suffix
        /// in Tag (null when unmapped). Example: element Name with source "Src.Cust.FullName" draws
        /// "Name (FullName)". Unselected writable unmapped elements are drawn OrangeRed.
        /// </summary>
        private void Tree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            string nText = e.Node.Text;

            bool canWrite = CanWrite(e, nText);
            string mappedEntity = GetMappedEntity(e, nText, canWrite);
            // Measured with the same Font used for drawing, so the gray suffix starts exactly at
            // the end of the text.
            SizeF strSize = e.Graphics.MeasureString(e.Node.Text, Font);
            Brush brush;
            if (Tree.SelectedNodesCollection.Contains(e.Node))
            {

                // Selected nodes get a highlight fill; the text is white when mapped and black
                // when unmapped.
                brush = mappedEntity == null ? Brushes.Black : Brushes.White;
                Rectangle stringBound = e.Bounds;
                stringBound.Width += 2;
                e.Graphics.FillRectangle(SystemBrushes.Highlight, stringBound);
            }
            else if(mappedEntity == null && canWrite)
            {
                brush = Brushes.OrangeRed;

            }
            else
            {
                brush = Brushes.Black;
            }
            e.Graphics.DrawString(e.Node.Text, Font, brush, new PointF(e.Bounds.Location.X, e.Bounds.Location.Y));
            if (!string.IsNullOrEmpty(mappedEntity))
            {
                e.Graphics.DrawString(mappedEntity, Font, Brushes.Gray, new PointF(e.Bounds.Location.X + strSize.Width, e.Bounds.Location.Y));
           }
           
            // The Tag now holds only the drawn suffix, or null when nothing is mapped.
            e.Node.Tag = mappedEntity;

        }

        /// <summary>
        /// Returns the bracketed source name. An element gets one only if it is writable and its
        /// parent entity has a SourceEntity.
        /// </summary>
        private string GetMappedEntity(DrawTreeNodeEventArgs e, string nText, bool canWrite)
        {
            string mappedEntity = null;
            if (_Entities == null) return null;
            if (e.Node is ElementNode)
            {

                string parent = e.Node.Parent.Text;

                // Field maps are keyed by "Entity.Element", so element Id under Customer looks up
                // "Customer.Id".
                string ePNodeName = (parent + "." + nText);
                DataModelFieldMapList map =
                    _Entities.Contains(parent) && !string.IsNullOrEmpty(_Entities[parent].SourceEntity)
                        ? _Entities[parent].Maps
                        : null;

                if (map != null && (map.Contains(ePNodeName) && map[ePNodeName].Source != null) && canWrite)
                {
                    string frm = map[ePNodeName].Source;
                    // The suffix keeps only the text after the last dot. With no dot, LastIndexOf
                    // returns -1 and the whole source string is kept.
                    var x = frm.LastIndexOf('.');
                    mappedEntity = @"(" + frm.Substring(x + 1) + @")";

                }


            }
            else
            {
                DataModelEntitySync entity = _Entities.Contains(nText) ? _Entities[nText] : null;
                if (!string.IsNullOrEmpty(entity?.SourceEntity))
                {

                    mappedEntity = @"(" + entity.SourceEntity + @")";
                }
            }

            return mappedEntity;
        }

        /// <summary>
        /// Non-element nodes, and elements whose parent has no target layout, count as writable. A
        /// case-insensitively matching field makes the element non-writable if the field's CanWrite
        /// is false or it is a system-generated db field. A foreign-key db field does the same when
        /// the parent entity is a Fact.
        /// </summary>
        private bool CanWrite(DrawTreeNodeEventArgs e, string nText)
        {
            bool canWrite = true;
            if (!(e.Node is ElementNode)) return true;

            // Null when the parent is not an entity node with table data, so the Fact test below
            // never matches for it.
            DataModelEntityType? modelEntityType = (e.Node?.Parent as EntityNode)?.Action?.ItemData
                is DataModelItemDataEntityTable dmItemData
                ? dmItemData.EntityType
                : (DataModelEntityType?)null;

            LayoutFieldList fieldList = _syncMapControl.SyncSettings?.GetTargetLayout(e.Node.Parent.Text)?.Fields;
            if (fieldList == null) return true;

            foreach (BaseField itemField in fieldList)
            {
                if (string.Equals(itemField.Name, nText, JaldaLinContext.CaseInsensitiveStringComparison))
                {
                    if (itemField.CanWrite)
                    {
                        // A writable field that is not a db layout field keeps the element
                        // writable, and the scan moves on.
                        if (!(itemField is DbLayoutField dbField)) continue;
                        if (!dbField.IsSystemGenerated)
                        {
                            if (!dbField.IsForeignKey) continue;
                            if (modelEntityType != (DataModelEntityType?)DataModelEntityType.Fact) continue;
                        }
                    }

                    canWrite = false;
                    break;
                }
            }

            return canWrite;
        }


        protected override bool IsValidDocument()
        {
            // Both checks must pass; a load-settings document that is not persistable is still
            // rejected.
            return (IdeManager.SelectedDocument is DocumentWindowPersistableBase && IdeManager.SelectedDocument is DocumentWindowLoadSettings);
        }

        public override void SetConnectionText()
        {
            if (CurrentDocument?.DataModelDocument is DataModelDocument document)
            {
                // The title becomes "Server.Database", or empty without DbInfo. A document that is
                // not a DataModelDocument leaves the title unchanged.
                textboxTitle.Text = document.DbInfo != null ? document.DbInfo.Server + "." + document.DbInfo.Database : string.Empty;
            }
        }

        protected override void BuildToolbar()
        {
            if (CurrentDocument == null)
                return;

            // Cleared first so that buttons do not pile up across rebuilds.
            ClearToolbar();
            CurrentDocument.CreateDataModelBrowserToolbarBuilder(IdeManager, this).BuildLoadSettingsToolbar(toolbarDatamodelBrowser);
            RefreshEnabledDisabled();
        }

        /// <summary>
        /// A null table adds nothing; otherwise one child node is added for each element that
        /// implements IMetaElementWithKey.
        /// </summary>
        protected override void Tree_ElementsAdding(DataModelBrowserTreeEventArgs args)
        {
            var table = args.Table;
            var eNode = args.EntityNode;

            if (table == null)
            {
                return;
            }

            for (int i = 0; i < table.Elements.Count; i++)
            {
                if (!(table.Elements[i] is IMetaElementWithKey element))
                    continue;

                // Reselects the entity node before each element is added.
                Tree.SelectTreeNode(eNode);
                eNode.Nodes.Add(new ElementNode(Tree.CurrentDbDataModel, table, element));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
