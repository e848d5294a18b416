/*
 * Shows the destination entities as a checkable tree under a titled navigation panel with a
 * select-all and deselect-all toolbar, and turns check changes into events that name the entity.
 * Callers set Elements, then call FillEntityList with the names already included. The shared
 * _ModifiedByRefresh flag makes AfterCheck return early while the control itself changes check
 * marks, so refills and bulk operations raise their own events instead of one per node.
 * OnIndexCheckedChanged follows each check change, each selection and each bulk operation, so
 * listeners can re-read the state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public partial class EntityListControl : BaseUserControl
    {
        /// <summary>
        /// Signature of OnAddEntity and OnRemoveEntity; the argument is a node's text, which
        /// FillEntityList sets to the element name.
        /// </summary>
        public delegate void EntityChanged(string name);

        #region events

        /// <summary>
        /// Carries no data, so handlers read SelectedNode or other state themselves after being
        /// notified.
        /// </summary>
        public event Action OnIndexCheckedChanged;

        public event EntityChanged OnAddEntity;

        public event EntityChanged OnRemoveEntity;

        /// <summary>
        /// Raised once by DeselectAll in place of a per-entity OnRemoveEntity call.
        /// </summary>
        public event Action OnRemoveAllEntities;

        #endregion

        public EntityListControl()
        {
            // Must run first: BuildToolbar uses selmerelToolbar1 and the handlers attach to
            // entityListTree1, both created here.
            InitializeComponent();
            BuildToolbar();
            entityListTree1.AfterCheck += EntityListTree1_AfterCheck;
            entityListTree1.AfterSelect += EntityListTree1_AfterSelect;
        }

        public SelmerelToolbar Toolbar => selmerelToolbar1;

        /// <summary>
        /// True while the control sets check marks itself; AfterCheck then returns early so those
        /// changes are not reported as user edits.
        /// </summary>
        private bool _ModifiedByRefresh;

        private void BuildToolbar()
        {
            // Fills the toolbar with select-all and deselect-all commands bound to this control,
            // then adds it to the shared IdeManager toolbar list.
            var ideManager = IdeManager.Instance;
            var builder = new EntityListControlToolbarBuilder();
            builder.BuildToolbar(selmerelToolbar1, this);
            ideManager.ToolBars.Add(selmerelToolbar1);
        }

        private void EntityListTree1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // AfterCheck runs once the mark has changed, so Checked is the new state: checked
            // raises an add, unchecked a remove.
            if (e.Node.Checked)
            {
                if (OnAddEntity != null)
                {
                    OnAddEntity(e.Node.Text);
                }
            }
            else
            {
                if (OnRemoveEntity != null)
                {
                    OnRemoveEntity(e.Node.Text);
                }
            }

            if (OnIndexCheckedChanged != null)
            {
                OnIndexCheckedChanged();
            }
        }

        private void EntityListTree1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectNode();
        }

        private int SelectedIndex => entityListTree1.SelectedNode.Index;

        /// <summary>
        /// The cast holds for nodes built by FillEntityList, which adds only EntityListTreeNode;
        /// null when nothing is selected.
        /// </summary>
        public EntityListTreeNode SelectedNode => (EntityListTreeNode)entityListTree1.SelectedNode;

        private void SelectNode()
        {
            if (entityListTree1.SelectedNode == null)
            {
                return;
            }

            if (OnIndexCheckedChanged != null)
            {
                OnIndexCheckedChanged();
            }
        }

        /// <summary>
        /// Source list for FillEntityList; it must be assigned before that call, since the tree
        /// enumerates it.
        /// </summary>
        public IDbMetaElementList Elements { get; set; }

        private bool IsSelectedIndexChecked => entityListTree1.SelectedNode.Checked;

        public string HeaderText
        {
            get => navigationBarPanel1.Text;
            set => navigationBarPanel1.Text = value;
        }

        /// <summary>
        /// Rebuilds the tree from Elements and checks each element whose name is in
        /// entitiesChecked, raising no add or remove events. For example, Elements A, B, C with
        /// entitiesChecked {B} gives three nodes with only B checked.
        /// </summary>
        public void FillEntityList(IEnumerable<string> entitiesChecked)
        {
            _ModifiedByRefresh = true;
            entityListTree1.FillEntityList(Elements, entitiesChecked);
            _ModifiedByRefresh = false;
        }

        private void CheckedListBoxEntityList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnIndexCheckedChanged != null)
            {
                OnIndexCheckedChanged();
            }
        }

        private void CheckedListBoxEntityList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var element = (IDbMetaElement) Elements[e.Index];
            if (e.NewValue == CheckState.Checked)
            {
                if (OnAddEntity != null)
                {
                    OnAddEntity(element.Name);
                }
            }
            else
            {
                if (OnRemoveEntity != null)
                {
                    OnRemoveEntity(element.Name);
                }
            }

            if (OnIndexCheckedChanged != null)
            {
                OnIndexCheckedChanged();
            }
        }

        /// <summary>
        /// Checks every top-level node but raises OnAddEntity only for nodes that were unchecked,
        /// so an included entity is not added twice. For example, A checked and B, C unchecked
        /// gives OnAddEntity("B"), OnAddEntity("C"), then one OnIndexCheckedChanged.
        /// </summary>
        public void SelectAll()
        {
            _ModifiedByRefresh = true;
            foreach (EntityListTreeNode node in entityListTree1.Nodes)
            {
                if (node.Checked)
                {
                    continue;
                }
                
                node.Checked = true;

                if (OnAddEntity != null)
                {
                    OnAddEntity(node.Text);
                }
            }

            _ModifiedByRefresh = false;

            if (OnIndexCheckedChanged != null)
            {
                OnIndexCheckedChanged();
            }
        }

        private void buttonSelectAllEntities_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Unchecks every node without per-node OnRemoveEntity events, then raises
        /// OnRemoveAllEntities once, even when nothing was checked, and finally
        /// OnIndexCheckedChanged.
        /// </summary>
        public void DeselectAll()
        {
            _ModifiedByRefresh = true;
            foreach (EntityListTreeNode node in entityListTree1.Nodes)
            {
                node.Checked = false;
            }

            if (OnRemoveAllEntities != null)
            {
                OnRemoveAllEntities();
            }

            _ModifiedByRefresh = false;

            if (OnIndexCheckedChanged != null)
            {
                OnIndexCheckedChanged();
            }
        }

        private void buttonDeselectAllEntities_Click(object sender, EventArgs e)
        {
            DeselectAll();
        }

        /// <summary>
        /// Replaces the designer's header with localized text, so a HeaderText set before this runs
        /// is overwritten.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            navigationBarPanel1.Text = Localization.Localizable.Strings.IncludedDestinationEntities;
        }
    }
}
