/*
 * Edits a flow document's parameter information, with a tree of parameters on the left and a
 * property grid on the right. Setting DocumentParameterInfo builds a meta object from the
 * document, either grouped by category or listed by action name. RefreshTreeView then shows that
 * meta in the tree through a NetInterpreter context. The commands made by
 * ReplaceInfoToolbarBuilder call back into the internal methods here, which switch the mode or
 * change the parameter selected in the grid. A timer keeps the toolbar's enabled states current,
 * and edits in the grid raise ParametersChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Selmerel.IDE;

using Selmerel.WindowsControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.SchedulerUI;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class ParameterInfoReplacementControl : BaseUserControl
    {
        /// <summary>
        /// PathInfoReplacementCommandsBase.Enabled reads this, so commands that keep the base rule
        /// are enabled only while it is non-empty.
        /// </summary>
        public string CurrentPath = string.Empty;

        private ParameterInfoList CurrentInfos;
        protected FlowDocumentParameterInfo _DocumentParameterInfo;
        /// <summary>
        /// Replaced by BuildListMeta or BuildActionBasedMeta. It must be set before
        /// RefreshTreeView, which reads its Name.
        /// </summary>
        protected MetaObject _Meta;

        /// <summary>
        /// Picks which document meta the tree shows. The two mode commands compare ViewMode with
        /// these values to draw their check marks.
        /// </summary>
        internal enum ParameterTreeViewMode
        {
            GroupedByCategory,
            ListView
        }

        /// <summary>
        /// Starts as GroupedByCategory, the first enum value, which matches the category meta that
        /// the property setter builds.
        /// </summary>
        private ParameterTreeViewMode _ViewMode;

        public ParameterInfoReplacementControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it subscribes to controls created there.
            AddDelegates();
        }

        /// <summary>
        /// Setting this rebuilds the tree in category mode. A null value is stored and clears the
        /// tree and the property grid, with no rebuild, toolbar build or timer start. Each non-null
        /// set builds the toolbar again.
        /// </summary>
        public virtual FlowDocumentParameterInfo DocumentParameterInfo
        {
            get => _DocumentParameterInfo;
            set
            {
                _DocumentParameterInfo = value;
                if (value == null)
                {
                    metaObjectTree.NetContext = null;
                    CurrentInfos = null;
                    propertyGridParameters.SelectedObject = null;
                    return;
                }
                BuildActionBasedMeta();
                RefreshTreeView();
                BuildToolbars();
                Timer.Start();
            }
        }

        public string HeaderText
        {
            get => navigationBarPanelTree.Text;
            set => navigationBarPanelTree.Text = value;
        }

        protected MetaObject MetaObject => _Meta;

        internal ParameterTreeViewMode ViewMode => _ViewMode;

        public event EventHandler ParametersChanged;

        private void RaiseParametersChanged()
        {
            // The event args are null, so handlers must not read them.
            ParametersChanged?.Invoke(this, null);
        }

        protected virtual void BuildToolbars()
        {
            // The builder hands this control to each command it creates, so toolbar commands act
            // on this instance.
            var buildert = new ReplaceInfoToolbarBuilder { Control = this };
            buildert.BuildTopToolbar(selmerelToolbar1);
        }


        private void AddDelegates()
        {
            metaObjectTree.NodeMouseClick += metaObjectTree_NodeMouseClick;
            metaObjectTree.AfterSelect += metaObjectTree_AfterSelect;

            // Walks the grid's child controls forward from ActiveControl until GetNextControl
            // returns null. The do loop needs ActiveControl to be non-null on its first pass.
            var c = propertyGridParameters.ActiveControl;
            do
            {
                c.MouseClick += propertyGridParameters_MouseClick;
                c = propertyGridParameters.GetNextControl(c, true);
            }
            while (c != null);
            propertyGridParameters.MouseUp += propertyGridParameters_MouseClick;
            propertyGridParameters.PropertyValueChanged += propertyGridParameters_PropertyValueChanged;
            Timer.Tick += timer1_Tick;
            splitContainer.Resize += splitContainer_Resize;
        }

        private void metaObjectTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowInfo(e.Node);
        }

        private void splitContainer_Resize(object sender, EventArgs e)
        {
            // Switching Dock away and back makes the grid run its docking layout again after the
            // split container resizes.
            propertyGridParameters.Dock = DockStyle.Left;
            propertyGridParameters.Dock = DockStyle.Fill;
        }

        private void propertyGridParameters_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            RaiseParametersChanged();
        }

        void propertyGridParameters_MouseClick(object sender, MouseEventArgs e)
        {
        }

        protected virtual void ShowPopupMenu()
        {
            var ptb = new ReplaceInfoToolbarBuilder { Control = this };
            ptb.BuildPopupMenu().Show(this);
        }

        /// <summary>
        /// Runs on every tick once a document is set, so the toolbar buttons follow CurrentPath and
        /// the view mode without any explicit calls.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar1.CommandLinks);
        }

        private void metaObjectTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            ShowInfo(e.Node);
        }

        private void ShowCurrentInfo()
        {
            var pi = new ParameterCollectionObject(CurrentInfos);
            propertyGridParameters.SelectedObject = pi;
        }

        protected void RefreshTreeView()
        {
            // A new interpreter on each refresh means the tree holds only the current meta,
            // declared under the meta's own name.
            var inter = new NetInterpreter(false);
            inter.Declare(MetaObject.Name, MetaObject, true);
            metaObjectTree.NetContext = inter.Context;
            // The designer turns the element node on, and each refresh turns it off again.
            metaObjectTree.ShowElementNode = false;
            metaObjectTree.ExpandAll();
        }

        public void ApplyParameterChange()
        {
            // Needs a selected grid item. If that item is not a ParameterPropertyDescriptor,
            // UpdateParameter receives null.
            DocumentParameterInfo.UpdateParameter((propertyGridParameters.SelectedGridItem.PropertyDescriptor as ParameterPropertyDescriptor)?.ParameterInfo);
        }

        /// <summary>
        /// Clears the pending NewValue of the selected parameter. It uses a direct cast, so a
        /// selected item without a ParameterPropertyDescriptor raises NullReferenceException.
        /// </summary>
        internal void ClearChanges()
        {
            (propertyGridParameters.SelectedGridItem.PropertyDescriptor as ParameterPropertyDescriptor).ParameterInfo.NewValue = null;
        }

        internal void ApplyChangeToAll()
        {
            // Like ApplyParameterChange, but passes the selected parameter to UpdateDistinct, or
            // null when the item is not a parameter descriptor.
            DocumentParameterInfo.UpdateDistinct((propertyGridParameters.SelectedGridItem.PropertyDescriptor as ParameterPropertyDescriptor)?.ParameterInfo);
        }

        internal bool ParameterInfoSelected()
        {
            // Backs PopupEnabled on the commands: popup entries count as available only while the
            // grid has a selection.
            return propertyGridParameters.SelectedGridItem != null;
        }

        /// <summary>
        /// The action-name meta backs ListView mode, and BuildActionBasedMeta below takes the
        /// category meta.
        /// </summary>
        protected void BuildListMeta()
        {
            _Meta = DocumentParameterInfo.GetParameterMetaByActionName();
        }

        private void BuildActionBasedMeta()
        {
            _Meta = DocumentParameterInfo.GetParameterMetaByCategory();
        }

        internal void SwitchModeToGroupByCategory()
        {
            // Clears the tree first, then stores the mode so Checked follows it, then rebuilds
            // meta and tree. Unlike the setter, it leaves the toolbar and the grid as they are.
            metaObjectTree.NetContext = null;
            CurrentInfos = null;
            _ViewMode = ParameterTreeViewMode.GroupedByCategory;
            BuildActionBasedMeta();
            RefreshTreeView();
        }

        internal void SwitchModeToListView()
        {
            // Same order as SwitchModeToGroupByCategory, using the action-name meta.
            metaObjectTree.NetContext = null;
            CurrentInfos = null;
            _ViewMode = ParameterTreeViewMode.ListView;
            BuildListMeta();
            RefreshTreeView();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            navigationBarPanelTree.Text = Localizable.Controls.ParameterInfoReplacementControl_navigationBarPanelTree_Text;
            metaObjectTree.PathSeparator = Localizable.Controls.ParameterInfoReplacementControl_metaObjectTree_PathSeparator;
            selmerelToolbar1.Text = Localizable.Controls.ParameterInfoReplacementControl_selmerelToolbar1_Text;
            navigationBarPanelEditor.Text = Localizable.Controls.ParameterInfoReplacementControl_navigationBarPanelEditor_Text;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            navigationBarPanelTree = new SelmerelNavigationBarPanel();
            metaObjectTree = new MetaObjectTree();
            selmerelToolbar1 = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            navigationBarPanelEditor = new SelmerelNavigationBarPanel();
            panelPlaceHolder = new Panel();
            propertyGridParameters = new PropertyGrid();
            splitContainer = new SplitContainer();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanelTree).BeginInit();
            navigationBarPanelTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanelEditor).BeginInit();
            navigationBarPanelEditor.SuspendLayout();
            panelPlaceHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // navigationBarPanelTree
            // 
            navigationBarPanelTree.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanelTree.Controls.Add(metaObjectTree);
            navigationBarPanelTree.Controls.Add(selmerelToolbar1);
            navigationBarPanelTree.Dock = DockStyle.Fill;
            navigationBarPanelTree.Location = new Point(0, 0);
            navigationBarPanelTree.Name = "navigationBarPanelTree";
            navigationBarPanelTree.Size = new Size(267, 553);
            navigationBarPanelTree.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2003;
            navigationBarPanelTree.TabIndex = 5;
            navigationBarPanelTree.Text = "Edit parameter information";
            // 
            // metaObjectTree
            // 
            metaObjectTree.BackColor = System.Drawing.SystemColors.Window;
            metaObjectTree.Dock = DockStyle.Fill;
            metaObjectTree.DrawMode = TreeViewDrawMode.OwnerDrawText;
            metaObjectTree.HideSelection = false;
            metaObjectTree.Location = new Point(0, 41);
            metaObjectTree.Name = "metaObjectTree";
            metaObjectTree.NodeOrder = NodeOrder.TreeOrder;
            metaObjectTree.PathSeparator = ".";
            metaObjectTree.ShowChildNodes = true;
            metaObjectTree.ShowContextMenu = false;
            metaObjectTree.ShowDataTypes = false;
            metaObjectTree.ShowElementNode = true;
            metaObjectTree.Size = new Size(267, 512);
            metaObjectTree.TabIndex = 0;
            metaObjectTree.BeforeLabelEdit += metaObjectTree_BeforeLabelEdit;
            // 
            // selmerelToolbar1
            // 
            selmerelToolbar1.BackColor = System.Drawing.SystemColors.Window;
            selmerelToolbar1.Dock = DockStyle.Top;
            selmerelToolbar1.Location = new Point(0, 18);
            selmerelToolbar1.Name = "selmerelToolbar1";
            selmerelToolbar1.Size = new Size(267, 23);
            selmerelToolbar1.TabIndex = 2;
            selmerelToolbar1.Text = "toolBar1";
            // 
            // navigationBarPanelEditor
            // 
            navigationBarPanelEditor.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanelEditor.Controls.Add(panelPlaceHolder);
            navigationBarPanelEditor.Dock = DockStyle.Fill;
            navigationBarPanelEditor.Location = new Point(0, 0);
            navigationBarPanelEditor.Name = "navigationBarPanelEditor";
            navigationBarPanelEditor.Size = new Size(531, 553);
            navigationBarPanelEditor.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2003;
            navigationBarPanelEditor.TabIndex = 6;
            navigationBarPanelEditor.Text = "Editor for the selected item - please select an item in the tree to edit";
            // 
            // panelPlaceHolder
            // 
            panelPlaceHolder.BackColor = System.Drawing.SystemColors.Window;
            panelPlaceHolder.Controls.Add(propertyGridParameters);
            panelPlaceHolder.Dock = DockStyle.Fill;
            panelPlaceHolder.Location = new Point(0, 18);
            panelPlaceHolder.Name = "panelPlaceHolder";
            panelPlaceHolder.Size = new Size(531, 535);
            panelPlaceHolder.TabIndex = 4;
            // 
            // propertyGridParameters
            // 
            propertyGridParameters.BackColor = System.Drawing.SystemColors.Window;
            propertyGridParameters.CommandsBackColor = System.Drawing.SystemColors.Window;
            propertyGridParameters.Dock = DockStyle.Fill;
            propertyGridParameters.HelpBackColor = System.Drawing.SystemColors.Window;
            propertyGridParameters.Location = new Point(0, 0);
            propertyGridParameters.Name = "propertyGridParameters";
            propertyGridParameters.Size = new Size(531, 535);
            propertyGridParameters.TabIndex = 0;
            // 
            // splitContainer
            // 
            splitContainer.BackColor = System.Drawing.SystemColors.Window;
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            splitContainer.Panel1.Controls.Add(navigationBarPanelTree);
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            splitContainer.Panel2.Controls.Add(navigationBarPanelEditor);
            splitContainer.Size = new Size(802, 553);
            splitContainer.SplitterDistance = 267;
            splitContainer.TabIndex = 7;
            // 
            // ParameterInfoReplacementControl
            // 
            AutoScaleDimensions = new SizeF(6.0F, 13.0F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer);
            Name = "ParameterInfoReplacementControl";
            Size = new Size(802, 553);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanelTree).EndInit();
            navigationBarPanelTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanelEditor).EndInit();
            navigationBarPanelEditor.ResumeLayout(false);
            panelPlaceHolder.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);

        }

        private void metaObjectTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Cancels every label edit, so tree nodes cannot be renamed.
            e.CancelEdit = true;
        }

        #endregion

        private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar1;
        private MetaObjectTree metaObjectTree;
        private SelmerelNavigationBarPanel navigationBarPanelEditor;
        private SelmerelNavigationBarPanel navigationBarPanelTree;
        private Panel panelPlaceHolder;
        private PropertyGrid propertyGridParameters;
        private SplitContainer splitContainer;
    }
}
