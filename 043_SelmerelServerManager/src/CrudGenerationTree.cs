/*
 * Shows one checkable node per database table, loads each table's five CRUD method nodes the first
 * time the table is expanded or checked, and records each method's check state in CrudEndpoints.
 * Build resets both the nodes and the collection. BeforeExpand and BeforeCheck fill a table
 * lazily, so its children exist before AfterCheck runs. Checking a table pushes its state down to
 * its method nodes, and checking a method node recomputes its table's state. IsUpdating is raised
 * around these programmatic Checked assignments so AfterCheck does not recurse. Selection, whether
 * by select or by click, is forwarded through TreeNodeSelectionChanged.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class CrudGenerationTree : TreeViewXpStyle
    {
        private IContainer components;
        /// <summary>
        /// True while the tree itself sets a Checked value, so Tree_AfterCheck ignores the event
        /// that assignment raises.
        /// </summary>
        private bool IsUpdating;

        public delegate void SelectionChanged(TreeNode treeNode);

        public event SelectionChanged TreeNodeSelectionChanged;

        /// <summary>
        /// Recreated by every Build call, so selections from an earlier table list are dropped.
        /// </summary>
        internal CrudEndpointsDictionary CrudEndpoints { get; private set; } = new();

        public CrudGenerationTree()
        {
            InitializeComponent();

            CheckBoxes = true;

            ImageList = TreeImageManager.GetCrudImages();

            BeforeExpand += CrudGenerationTree_BeforeExpand;
            // A click raises the selection event even on the node that is already selected, where
            // AfterSelect does not fire, so a listener can show that node again.
            NodeMouseClick += CrudGenerationTree_NodeMouseClick;
            AfterSelect += (s, e) => TreeNodeSelectionChanged?.Invoke(e.Node);
            AfterCheck += Tree_AfterCheck;
            BeforeCheck += CrudGenerationTree_BeforeCheck;
            BeforeLabelEdit += CrudGenerationTree_BeforeLabelEdit;
        }

        private void CrudGenerationTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Node labels can never be edited.
            e.CancelEdit = true;
        }

        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (IsUpdating)
                return;

            if (e.Node is CrudTableNode tableNode)
            {
                TableNodeChecked(e, tableNode);
                return;
            }

            if (e.Node is CrudMethodNode methodNode)
            {
                MethodNodeChecked(e, methodNode);
            }
        }

        private void MethodNodeChecked(TreeViewEventArgs e, CrudMethodNode methodNode)
        {
            var nodeCheck = e.Node.Checked;
            Add(methodNode, nodeCheck);

            IsUpdating = true;
            // The table ends up checked only when this node is checked and every sibling matches
            // it. For example, with five method nodes, ticking the last unticked one checks the
            // table, and unticking any one unchecks it. IsUpdating stops this assignment from
            // cascading back down through TableNodeChecked.
            methodNode.Parent.Checked = AllChildChecked(methodNode.Parent.Nodes, nodeCheck) && nodeCheck;
            methodNode.Parent.ForeColor = methodNode.Parent.Checked ? Color.Black : Color.Gray;
            IsUpdating = false;
        }

        private void TableNodeChecked(TreeViewEventArgs e, CrudTableNode tableNode)
        {
            tableNode.ForeColor = tableNode.Checked ? Color.Black : Color.Gray;

            // Each method node takes the table's new state. The placeholder child is not a
            // CrudMethodNode and is skipped.
            tableNode.Nodes.OfType<CrudMethodNode>().ForEach(mtNode => Check(mtNode, e.Node.Checked));
        }

        private bool AllChildChecked(TreeNodeCollection nodes, bool nodeCheck)
        {
            // Compares the number of matching nodes with the full count, so an empty collection
            // yields true.
            return nodes.OfType<TreeNode>().Count(x => x.Checked == nodeCheck) == nodes.Count;
        }

        private void Check(CrudMethodNode node, bool checkedValue)
        {
            // Set under IsUpdating so that MethodNodeChecked does not run for each child and
            // recompute the table partway through the cascade. The endpoint is then recorded
            // directly below.
            IsUpdating = true;

            node.Checked = checkedValue;
            IsUpdating = false;

            Add(node, checkedValue);
        }

        private void Add(CrudMethodNode node, bool checkedValue)
        {
            // The color is taken from node.Checked, while the record uses checkedValue. Both
            // callers pass a value equal to the node's current state.
            node.ForeColor = node.Checked ? Color.Black : Color.Gray;
            var crudInfo = node.GetEndpointInfo();
            CrudEndpoints.ConditionalInsert(crudInfo, checkedValue);
        }

        private void CrudGenerationTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null)
                return;

            TreeNodeSelectionChanged?.Invoke(e.Node);
        }

        public void Build(DatabaseInfo dbInfo, TableInfoList tableInfos)
        {
            Nodes.Clear();
            CrudEndpoints = new();
            tableInfos.ForEach(tableInfo =>
            {
                try
                {
                    var crudTable = new CrudTableNode(tableInfo, dbInfo);
                    Nodes.Add(crudTable);
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex);
                }
            });
        }

        private void CrudGenerationTree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            var node = e.Node;
            Fill(node);
        }

        private void CrudGenerationTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            var node = e.Node;
            Fill(node);
        }

        /// <summary>
        /// Only unfilled table nodes load their schema. Method nodes and tables that are already
        /// filled are left alone.
        /// </summary>
        private void Fill(TreeNode node)
        {
            if (node is not CrudTableNode tableNode || !tableNode.NeedsFilling)
                return;

            tableNode.Fill();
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
            components = new System.ComponentModel.Container();
        }
    }
}
