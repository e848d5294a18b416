/*
 * Edits the data marts of a DataMartSettings object. A tree on the left lists the data marts by
 * name, and the right pane binds the selected one to combo boxes for the data model file, fact
 * table and shared connection, an entity tree, and a Name/Alias grid of selected columns.
 * Assigning DataMartSettings rebuilds the tree and the pane, and selecting a node looks its
 * DataMart up by name and reloads the pane. Combo, copy-button and grid events write straight into
 * the shared _dataMart, whose SelectedColumns list is what the grid is redrawn from. The _refresh
 * flag is raised while controls are filled, so the change events those fills fire do not write
 * back into the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using FilePath = Selmerel.Core.FilePath;
using Common = Selmerel.Core.Common;

namespace Selmerel.TransferControls
{
    public class DataMartSettingsControl : BaseUserControl
    {
        Transfer.DataMartSettings _dataMartSettings;
        /// <summary>
        /// Hidden from the designer's property grid. A null assignment is ignored and leaves the
        /// current settings and controls unchanged.
        /// </summary>
        [Browsable(false)]
        public DataMartSettings DataMartSettings
        {
            get { return _dataMartSettings; }
            set
            {
                if (value == null) return;
                _dataMartSettings = value;
                RefreshControls();
            }
        }

        /// <summary>
        /// Exposes the data mart tree so outside code, such as the toolbar builder, can reach the
        /// list of data marts.
        /// </summary>
        public DataMartTreeControl DataMartTreeControl => treeViewDataMarts;

        /// <summary>
        /// The data mart the right pane is bound to. Every combo, grid and copy handler reads or
        /// replaces its properties, so those handlers assume a node has been selected and this is
        /// non-null.
        /// </summary>
        DataMart _dataMart;
        /// <summary>
        /// True while controls are being filled from the model. Handlers that return early on it
        /// would otherwise treat those fills as user edits.
        /// </summary>
        bool _refresh;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblHorizontalLine;
        private System.Windows.Forms.Label label1;
        private Selmerel.BaseControls.SplitControl splitControl1;
        protected Selmerel.IDE.SelmerelNavigationBarPanel panelColumns;
        private Selmerel.WindowsControls.SelmerelDataGridView dataGridView;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected Selmerel.IDE.SelmerelNavigationBarPanel panelEntities;
        private Selmerel.WindowsControls.ObjectTree treeView;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelEntities;
        private Selmerel.WindowsControls.BitmapButton btnCopy;
        private System.Windows.Forms.Label lblDataModel;
        private Selmerel.WindowsControls.ComboControl comboFactTables;
        private System.Windows.Forms.Label lblFactTable;
        private Selmerel.WindowsControls.ComboControl comboDataModel;
        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.DataGridViewTextBoxColumn CName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Alias;
        protected Selmerel.IDE.SelmerelNavigationBarPanel panelSettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Selmerel.IDE.SelmerelToolbar selmerelToolbar1;
        private DataMartTreeControl treeViewDataMarts;
        private Selmerel.WindowsControls.ComboControl comboConnection;
        private System.Windows.Forms.Label lblConnection;

        public DataMartSettingsControl()
        {
            InitializeComponent();

            // In the designer, only the layout is built, with no toolbar and no event wiring.
            if (DesignMode)
                return;

            BuildToolbar();
            ShowHideControls();

            dataGridView.CellBeginEdit += dataGridView_CellBeginEdit;
            dataGridView.CellEndEdit += dataGridView_CellEndEdit;
            dataGridView.RowsRemoved += dataGridView_RowsRemoved;

            treeViewDataMarts.AfterSelect += DataMartTreeControl_AfterSelect;
            comboDataModel.SelectedIndexChanged += comboDataModel_SelectedIndexChanged;
            comboFactTables.SelectedIndexChanged += comboFactTables_SelectedIndexChanged;
            comboConnection.SelectedIndexChanged += comboConnection_SelectedIndexChanged;
            btnCopy.Click += btnCopy_Click;
        }

        private void LoadDataModelCombo()
        {
            comboDataModel.DataSource = GetAllDataModelFiles();
            comboDataModel.DisplayMember = "Name";
            comboDataModel.ValueMember = "Value";
        }

        private void LoadFactTablesCombo()
        {
            comboFactTables.DataSource = GetAllFactTables();
            comboFactTables.DisplayMember = "Name";
            comboFactTables.ValueMember = "Value";
        }

        private void LoadConnectionsCombo()
        {
            comboConnection.DataSource = ControlsHelper.GetAllSharedDbConnections();
            comboConnection.DisplayMember = "Name";
            comboConnection.ValueMember = "Value";
        }

        private void comboDataModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing another data model drops the fact table and the selected columns, because
            // both belong to the previous model.
            if (_refresh) return;

            var filePath = (comboDataModel.SelectedItem as FileComboItem)?.Value;
            _dataMart.DataModelFile = new FilePath(filePath);

            _dataMart.FactTableName = null;

            ClearControls();
            LoadFactTablesCombo();
        }

        private void comboFactTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_refresh) return;

            // SelectedValue is the item's Value member, so a null value stores a null fact table,
            // and LoadEntities then clears the pane.
            var comboControl = (ComboControl)sender;
            _dataMart.FactTableName = comboControl.SelectedValue?.ToString();
            ClearControls();
            LoadEntities();
        }

        private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_refresh) return;

            var filePath = (comboConnection.SelectedItem as FileComboItem)?.Value;
            _dataMart.ConnectionPath = new FilePath(filePath);
        }

        private List<FileComboItem> GetAllDataModelFiles()
        {
            // Lists every project file with the .mdl extension and shows each by its file name
            // without extension, keeping the resource as the value.
            var resources =
                JaldaLinContext.ProjectController
                    .FindFilesForExtension(".mdl"); // DataModel resources

            var filePaths = new List<FileComboItem>();

            foreach (var resource in resources)
            {
                var item = new FileComboItem(Core.FilePath.GetFileNameWithoutExtension(resource.Path), resource);
                filePaths.Add(item);
            }

            return filePaths;
        }

        private List<FileComboItem> GetAllFactTables()
        {
            var filePaths = new List<FileComboItem>();

            // With no data model chosen, the fact table list is empty.
            if (_dataMart.SelectedDataModel == null) return filePaths;
            foreach (FlowDocumentItemAction action in _dataMart.SelectedDataModel.Actions)
            {
                var entity = action.ItemData as DataModelItemDataEntityTable;
            }

            return filePaths;
        }

        #region DataMart Tree Node

        private void DataMartTreeControl_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The lookup compares DataMart.Name with the node text, which LoadDataMarts set from
            // MakeValidName(Name), so a mart is found only when its name already passes that
            // conversion unchanged. An unmatched node leaves the pane as it was.
            _dataMart = DataMartSettings.DataMarts.Where(o => o.Name == e.Node.Text).FirstOrDefault();

            if (_dataMart == null) return;

            RefreshSettings();
        }
    

        #endregion


        #region Load Controls

        /// <summary>
        /// Loads all entities based on selected Fact Table node of the Datamart
        /// </summary>
        private void LoadEntities()
        {
            // An empty or null fact table name clears the entity tree, grid and selected columns
            // instead of declaring anything.
            if (string.IsNullOrEmpty(_dataMart.FactTableName))
            {
                ClearControls();
                return;
            }

            var context = new NetInterpreter(false);
            // Declares the fact table name as a variable in a fresh interpreter, bound to the data
            // model's meta-object tree for that table. The entity tree then shows that variable
            // and its members. MultiSelect lets the copy button take several columns at once.
            context.Declare(_dataMart.FactTableName, _dataMart.SelectedDataModel.GetMetaObjectTree(_dataMart.FactTableName,true), true);

            treeView.ShowChildNodes = true;
            treeView.MultiSelect = true;
            treeView.NetContext = context.Context;
            treeView.TopNode?.Expand();
        }

        /// <summary>
        /// Loads all DataMarts
        /// </summary>
        private void LoadDataMarts()
        {

            treeViewDataMarts.Nodes.Clear();
            foreach (DataMart dataMart in DataMartSettings.DataMarts)
            {
                // The node text is the name run through MakeValidName, and selection later matches
                // on that text.
                treeViewDataMarts.Nodes.Add(new DataMartNode(Common.MakeValidName(dataMart.Name)));
            }
            // Gives the tree a reference back to this control.
            treeViewDataMarts.ControlDataMart = this;
        }

        #endregion 


        #region Selected Entity Columns Processing

        /// <summary>
        /// Gets name of a selected column from TreeView
        /// </summary>
        /// <param name="node">Selected column node from TreeView</param>
        /// <returns></returns>
        private string GetName(TreeNode node)
        {
            // A node shown as "Null" yields an empty name, which AddRow then skips.
            if (node.Text == "Null")
                return string.Empty;

            // Only one parent level is used. For example, a leaf "Amount" under a root "Sales"
            // gives "Sales.Amount", and a root leaf keeps its own text.
            if (node.Parent == null)
                return node.Text;

            return node.Parent.Text + "." + node.Text;
        }

        /// <summary>
        /// Recursively gets all picked columns from TreeView and loads in DataGridView
        /// </summary>
        /// <param name="nodes"></param>
        private void ProcessNodes(NodesCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                // Object nodes are never added themselves. Only their leaf descendants become
                // rows, found through ProcessChildNodes.
                switch (node)
                {
                    case ObjectTree.ObjectNode _:
                        ProcessChildNodes(node.Nodes);
                        break;
                    default:
                        {
                            var name = GetName(node);
                            AddRow(name, name);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Recursively gets all child nodes for an ObjectNode to retreive the ActualNode 
        /// </summary>
        /// <param name="nodes"></param>
        private void ProcessChildNodes(TreeNodeCollection nodes)
        {
            // The same walk as ProcessNodes, but over a standard TreeNodeCollection, so nested
            // object nodes are followed to any depth.
            foreach (TreeNode node in nodes)
            {
                switch (node)
                {
                    case ObjectTree.ObjectNode _:
                        ProcessChildNodes(node.Nodes);
                        break;
                    default:
                        {
                            var name = GetName(node);
                            AddRow(name, name);
                        }
                        break;
                }
            }

        }


        #endregion


        private void RefreshControls()
        {
            _refresh = true;

            // The tree is rebuilt before RefreshSettings reads its selected node. RefreshSettings
            // clears _refresh itself on return.
            LoadDataMarts();

            RefreshSettings();

            _refresh = false;
        }

        private void RefreshSettings()
        {
            _refresh = true;
           

            ShowHideControls();

            if (treeViewDataMarts.SelectedNode != null)
            {
                // Re-reads the bound data mart from the selected node, so the pane always matches
                // the tree.
                _dataMart = DataMartSettings.DataMarts?.Where(o => o.Name == treeViewDataMarts.SelectedNode?.Text).FirstOrDefault();

                if (_dataMart != null)
                {
                    // Each list is filled before its stored value is selected in it. Under
                    // _refresh, these selections do not fire the handlers that would reset the
                    // fact table or clear the columns.
                    LoadDataModelCombo();
                    LoadFactTablesCombo();
                    LoadConnectionsCombo();

                    comboDataModel.SelectedItem = ControlsHelper.GetComboItemByValue(_dataMart.DataModelFile.RelativePath, comboDataModel);
                    comboFactTables.SelectedItem = ControlsHelper.GetComboItemByValue(_dataMart.FactTableName, comboFactTables);
                    comboConnection.SelectedItem = ControlsHelper.GetComboItemByValue(_dataMart.ConnectionPath.RelativePath, comboConnection);

                    LoadEntities();
                    LoadSelectedColumns();
                }
             
            }

            _refresh = false;
        }

        #region Control Events
        private void btnDelete_Click(object sender, EventArgs e)
        {
        }
        
        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Adds each selected leaf as a column whose alias equals its name, then redraws the
            // grid from SelectedColumns.
            ProcessNodes(treeView.SelectedNodesCollection);
            LoadSelectedColumns();
        }

        #endregion

        #region Common Methods

        private void ClearControls()
        {
            // Replaces SelectedColumns with a new empty list rather than clearing it, so later
            // adds go to the new list.
            treeView.NetContext = null;
            dataGridView.Rows.Clear();
            _dataMart.SelectedColumns = new List<SelectedColumn>();
        }

        /// <summary>
        /// Adds new rows to DataGridView
        /// </summary>
        /// <param name="name">Name from TreeView to add to new row</param>
        /// <param name="alias"></param>
        private void AddRow(string name, string alias)
        {
            // Names are compared after MakeValidName, so a column already present, or one whose
            // name becomes empty, is not added again. The alias starts as the same name.
            var validName = Common.MakeValidName(name);
            if (!string.IsNullOrEmpty(validName) && !_dataMart.SelectedColumns.Any(s => s.Name == validName))
            {
                var validAlias = Common.MakeValidName(alias);
                _dataMart.SelectedColumns.Add(new SelectedColumn(validName, validAlias));
            }
        }

        #endregion

        #region DataGridView Events

        private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (_refresh) return;

            // Tints the cell being edited until CellEndEdit restores the row's default back color.
            dataGridView.CurrentCell.Style.BackColor = Color.FromKnownColor(KnownColor.LemonChiffon);
        }

        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (_refresh) return;

            if (dataGridView?.CurrentRow != null)
            {
                dataGridView.CurrentCell.Style.BackColor = dataGridView.CurrentRow.DefaultCellStyle.BackColor;
            }
            // Only edits to column 1, the Alias column, are saved. The Name column is read-only.
            if (e.ColumnIndex == 1)
                SaveColumns();
        }

        private void SaveColumns()
        {
            // Rebuilds SelectedColumns from the grid rows in their current order. An empty alias
            // falls back to the name: a row "Sales.Amount" with a blank alias is stored with alias
            // "Sales.Amount".
            _dataMart.SelectedColumns.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var name = row.Cells[0].Value.ToString();
                var alias = row.Cells[1].Value.ToString();
                if (string.IsNullOrEmpty(alias))
                    alias = name;

                _dataMart.SelectedColumns.Add(new SelectedColumn(name, alias));
            }
        }

        private void LoadSelectedColumns()
        {
            if (_dataMart.SelectedColumns == null) return;

            // Rows.Clear fires RowsRemoved. Without the flag, SaveColumns would rebuild
            // SelectedColumns from the emptied grid and wipe the list before it is copied back.
            _refresh = true;
            dataGridView.Rows.Clear();

            foreach (var item in _dataMart.SelectedColumns)
            {
                dataGridView.Rows.Add(item.Name, item.Alias);
            }
            _refresh = false;
        }

        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (_refresh) return;

            // Deleting rows in the grid removes those columns from the model.
            SaveColumns();
        }

        #endregion

        #region Build DataMart Settings Toolbar

        private void BuildToolbar()
        {
            var ideManager = IdeManager.Instance;
            // The builder fills the toolbar with this control as its target, and the toolbar is
            // then registered with the IDE's toolbar list.
            var settingsToolbarBuilder = new DataMartSettingsToolbarBuilder();
            settingsToolbarBuilder.BuildToolbar(selmerelToolbar1, this);
            ideManager.ToolBars.Add(selmerelToolbar1);
        }

        private void SetPanelHeader()
        {
            // With no selection, the settings panel shows the localized "no data mart selected"
            // text, and otherwise the node text.
            string header = Localizable.Strings.NoDataMartSelected;
            if (treeViewDataMarts.SelectedNode != null)
            {
                header = treeViewDataMarts.SelectedNode.Text;
            }
            panelSettings.Text = header;
        }

        public void ShowHideControls()
        {
            // The data model, fact table and connection controls, both entity panels and the copy
            // button are shown only while a data mart node is selected.
            if (treeViewDataMarts.SelectedNode != null)
            {
                lblDataModel.Visible = true;
                lblFactTable.Visible = true;
                lblConnection.Visible = true;

                comboDataModel.Visible = true;
                comboFactTables.Visible = true;
                comboConnection.Visible = true;

                panelEntities.Visible = true;
                panelColumns.Visible = true;
                btnCopy.Visible = true;
            }
            else
            {
                lblDataModel.Visible = false;
                lblFactTable.Visible = false;
                lblConnection.Visible = false;

                comboDataModel.Visible = false;
                comboFactTables.Visible = false;
                comboConnection.Visible = false;

                panelEntities.Visible = false;
                panelColumns.Visible = false;
                btnCopy.Visible = false;
            }
            SetPanelHeader();
        }

        #endregion


        #region Localization Strings
        
        protected override void LocalizeStrings()
        {
            // Replaces the designer's English label and panel texts with localized strings.
            base.LocalizeStrings();

            lblTitle.Text = Localizable.Strings.DataMartSettings;
            navigationBarPanel3.Text = Localizable.Strings.DataMarts;
            panelColumns.Text = Localizable.Strings.SelectedColumns;
            panelEntities.Text = Localizable.Strings.Entities;

            lblDataModel.Text = Localizable.Controls.SelecDataModel;
            lblFactTable.Text = Localizable.Controls.SelectFactTable;
            lblConnection.Text = Localizable.Controls.DatabaseConnection;
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base control releases its own
            // resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataMartSettingsControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblHorizontalLine = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.splitControl1 = new Selmerel.BaseControls.SplitControl();
            this.navigationBarPanel3 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.treeViewDataMarts = new DataMartTreeControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.selmerelToolbar1 = new Selmerel.IDE.SelmerelToolbar();
            this.btnCopy = new Selmerel.WindowsControls.BitmapButton();
            this.lblDataModel = new System.Windows.Forms.Label();
            this.comboFactTables = new Selmerel.WindowsControls.ComboControl();
            this.lblFactTable = new System.Windows.Forms.Label();
            this.comboDataModel = new Selmerel.WindowsControls.ComboControl();
            this.panelColumns = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.dataGridView = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.CName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Alias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelEntities = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.treeView = new Selmerel.WindowsControls.ObjectTree();
            this.tableLayoutPanelEntities = new System.Windows.Forms.TableLayoutPanel();
            this.panelSettings = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.comboConnection = new Selmerel.WindowsControls.ComboControl();
            this.lblConnection = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitControl1)).BeginInit();
            this.splitControl1.Panel1.SuspendLayout();
            this.splitControl1.Panel2.SuspendLayout();
            this.splitControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel3)).BeginInit();
            this.navigationBarPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelColumns)).BeginInit();
            this.panelColumns.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelEntities)).BeginInit();
            this.panelEntities.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSettings)).BeginInit();
            this.panelSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblTitle.Location = new System.Drawing.Point(62, 26);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(184, 27);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Data Mart Settings";
            // 
            // lblHorizontalLine
            // 
            this.lblHorizontalLine.AutoEllipsis = true;
            this.lblHorizontalLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHorizontalLine.Location = new System.Drawing.Point(29, 53);
            this.lblHorizontalLine.Name = "lblHorizontalLine";
            this.lblHorizontalLine.Size = new System.Drawing.Size(1148, 2);
            this.lblHorizontalLine.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.Location = new System.Drawing.Point(19, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 49);
            this.label1.TabIndex = 5;
            // 
            // splitControl1
            // 
            this.splitControl1.Location = new System.Drawing.Point(29, 58);
            this.splitControl1.Name = "splitControl1";
            // 
            // splitControl1.Panel1
            // 
            this.splitControl1.Panel1.Controls.Add(this.navigationBarPanel3);
            // 
            // splitControl1.Panel2
            // 
            this.splitControl1.Panel2.Controls.Add(this.btnCopy);
            this.splitControl1.Panel2.Controls.Add(this.lblDataModel);
            this.splitControl1.Panel2.Controls.Add(this.comboFactTables);
            this.splitControl1.Panel2.Controls.Add(this.lblFactTable);
            this.splitControl1.Panel2.Controls.Add(this.comboDataModel);
            this.splitControl1.Panel2.Controls.Add(this.panelColumns);
            this.splitControl1.Panel2.Controls.Add(this.panelEntities);
            this.splitControl1.Panel2.Controls.Add(this.panelSettings);
            this.splitControl1.Size = new System.Drawing.Size(1148, 740);
            this.splitControl1.SplitterDistance = 250;
            this.splitControl1.TabIndex = 6;
            // 
            // navigationBarPanel3
            // 
            this.navigationBarPanel3.AutoScroll = true;
            this.navigationBarPanel3.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel3.Controls.Add(this.treeViewDataMarts);
            this.navigationBarPanel3.Controls.Add(this.tableLayoutPanel2);
            this.navigationBarPanel3.Controls.Add(this.selmerelToolbar1);
            this.navigationBarPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel3.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel3.Name = "navigationBarPanel3";
            this.navigationBarPanel3.Size = new System.Drawing.Size(250, 740);
            this.navigationBarPanel3.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2007;
            this.navigationBarPanel3.TabIndex = 42;
            this.navigationBarPanel3.Text = "Data Marts";
            // 
            // treeViewDataMarts
            // 
            this.treeViewDataMarts.ControlDataMart = null;
            this.treeViewDataMarts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewDataMarts.HideSelection = false;
            this.treeViewDataMarts.Location = new System.Drawing.Point(0, 41);
            this.treeViewDataMarts.MultiSelect = false;
            this.treeViewDataMarts.Name = "treeViewDataMarts";
            this.treeViewDataMarts.PathSeparator = ".";
            this.treeViewDataMarts.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.treeViewDataMarts.Size = new System.Drawing.Size(250, 699);
            this.treeViewDataMarts.TabIndex = 12;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 21);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(0, 0);
            this.tableLayoutPanel2.TabIndex = 9;
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(0, 18);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            this.selmerelToolbar1.Size = new System.Drawing.Size(250, 23);
            this.selmerelToolbar1.TabIndex = 10;
            this.selmerelToolbar1.Text = "selmerelToolbar1";
            // 
            // btnCopy
            // 
            this.btnCopy.DisabledImage = null;
            this.btnCopy.Image = null;
            this.btnCopy.Location = new System.Drawing.Point(268, 312);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(67, 28);
            this.btnCopy.TabIndex = 40;
            this.btnCopy.Text = ">>";
            this.btnCopy.UseVisualStyleBackColor = true;
            // 
            // lblDataModel
            // 
            this.lblDataModel.AutoEllipsis = true;
            this.lblDataModel.AutoSize = true;
            this.lblDataModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataModel.Location = new System.Drawing.Point(6, 28);
            this.lblDataModel.Name = "lblDataModel";
            this.lblDataModel.Size = new System.Drawing.Size(98, 13);
            this.lblDataModel.TabIndex = 36;
            this.lblDataModel.Text = "Select Data Model:";
            // 
            // comboFactTables
            // 
            this.comboFactTables.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboFactTables.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboFactTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFactTables.FormattingEnabled = true;
            this.comboFactTables.Location = new System.Drawing.Point(167, 54);
            this.comboFactTables.Name = "comboFactTables";
            this.comboFactTables.Size = new System.Drawing.Size(307, 21);
            this.comboFactTables.Sorted = true;
            this.comboFactTables.TabIndex = 39;
            // 
            // lblFactTable
            // 
            this.lblFactTable.AutoEllipsis = true;
            this.lblFactTable.AutoSize = true;
            this.lblFactTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFactTable.Location = new System.Drawing.Point(6, 57);
            this.lblFactTable.Name = "lblFactTable";
            this.lblFactTable.Size = new System.Drawing.Size(94, 13);
            this.lblFactTable.TabIndex = 37;
            this.lblFactTable.Text = "Select Fact Table:";
            // 
            // comboDataModel
            // 
            this.comboDataModel.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboDataModel.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboDataModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDataModel.FormattingEnabled = true;
            this.comboDataModel.Location = new System.Drawing.Point(167, 25);
            this.comboDataModel.Name = "comboDataModel";
            this.comboDataModel.Size = new System.Drawing.Size(307, 21);
            this.comboDataModel.Sorted = true;
            this.comboDataModel.TabIndex = 38;
            // 
            // panelColumns
            // 
            this.panelColumns.AutoScroll = true;
            this.panelColumns.BackColor = System.Drawing.SystemColors.Window;
            this.panelColumns.Controls.Add(this.dataGridView);
            this.panelColumns.Controls.Add(this.tableLayoutPanel1);
            this.panelColumns.Location = new System.Drawing.Point(350, 118);
            this.panelColumns.Name = "panelColumns";
            this.panelColumns.Size = new System.Drawing.Size(246, 421);
            this.panelColumns.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2007;
            this.panelColumns.TabIndex = 42;
            this.panelColumns.Text = "Selected Columns";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle25.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle25;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CName,
            this.Alias});
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle14.NullValue = null;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle14;
            this.dataGridView.DisplayDeleteCommand = true;
            this.dataGridView.DisplayNullValues = false;
            this.dataGridView.DisplayRowNumbers = false;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.GridColor = System.Drawing.Color.LightGray;
            this.dataGridView.Location = new System.Drawing.Point(0, 18);
            this.dataGridView.MRUTag = null;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle15.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle15.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle15;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowHeadersWidth = 20;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowCellToolTips = false;
            this.dataGridView.Size = new System.Drawing.Size(246, 403);
            this.dataGridView.TabIndex = 11;
            // 
            // CName
            // 
            this.CName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CName.HeaderText = "Name";
            this.CName.Name = "CName";
            this.CName.ReadOnly = true;
            this.CName.Width = 121;
            // 
            // Alias
            // 
            this.Alias.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Alias.HeaderText = "Alias";
            this.Alias.Name = "Alias";
            this.Alias.Width = 121;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 21);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(0, 0);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // panelEntities
            // 
            this.panelEntities.AutoScroll = true;
            this.panelEntities.BackColor = System.Drawing.SystemColors.Window;
            this.panelEntities.Controls.Add(this.treeView);
            this.panelEntities.Controls.Add(this.tableLayoutPanelEntities);
            this.panelEntities.Location = new System.Drawing.Point(10, 118);
            this.panelEntities.Name = "panelEntities";
            this.panelEntities.Size = new System.Drawing.Size(242, 421);
            this.panelEntities.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2007;
            this.panelEntities.TabIndex = 41;
            this.panelEntities.Text = "Entities";
            // 
            // treeView
            // 
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(0, 18);
            this.treeView.MultiSelect = false;
            this.treeView.Name = "treeView";
            this.treeView.NodeOrder = Selmerel.WindowsControls.NodeOrder.Default;
            this.treeView.PathSeparator = ".";
            this.treeView.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.treeView.ShowChildNodes = true;
            this.treeView.ShowDataTypes = true;
            this.treeView.ShowElementNode = true;
            this.treeView.Size = new System.Drawing.Size(242, 403);
            this.treeView.TabIndex = 4;
            // 
            // tableLayoutPanelEntities
            // 
            this.tableLayoutPanelEntities.AutoSize = true;
            this.tableLayoutPanelEntities.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEntities.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanelEntities.ColumnCount = 1;
            this.tableLayoutPanelEntities.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEntities.Location = new System.Drawing.Point(0, 21);
            this.tableLayoutPanelEntities.Name = "tableLayoutPanelEntities";
            this.tableLayoutPanelEntities.RowCount = 2;
            this.tableLayoutPanelEntities.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEntities.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEntities.Size = new System.Drawing.Size(0, 0);
            this.tableLayoutPanelEntities.TabIndex = 9;
            // 
            // panelSettings
            // 
            this.panelSettings.AutoScroll = true;
            this.panelSettings.BackColor = System.Drawing.SystemColors.Window;
            this.panelSettings.Controls.Add(this.comboConnection);
            this.panelSettings.Controls.Add(this.lblConnection);
            this.panelSettings.Controls.Add(this.tableLayoutPanel3);
            this.panelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSettings.Location = new System.Drawing.Point(0, 0);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(894, 740);
            this.panelSettings.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2007;
            this.panelSettings.TabIndex = 43;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 21);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(0, 0);
            this.tableLayoutPanel3.TabIndex = 9;
            // 
            // comboConnection
            // 
            this.comboConnection.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboConnection.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConnection.FormattingEnabled = true;
            this.comboConnection.Location = new System.Drawing.Point(167, 85);
            this.comboConnection.Name = "comboConnection";
            this.comboConnection.Size = new System.Drawing.Size(307, 21);
            this.comboConnection.Sorted = true;
            this.comboConnection.TabIndex = 45;
            // 
            // lblConnection
            // 
            this.lblConnection.AutoEllipsis = true;
            this.lblConnection.AutoSize = true;
            this.lblConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConnection.Location = new System.Drawing.Point(6, 88);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(113, 13);
            this.lblConnection.TabIndex = 44;
            this.lblConnection.Text = "Database Connection:";
            // 
            // DataMartSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitControl1);
            this.Controls.Add(this.lblHorizontalLine);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.label1);
            this.Name = "DataMartSettingsControl";
            this.Size = new System.Drawing.Size(1247, 798);
            this.splitControl1.Panel1.ResumeLayout(false);
            this.splitControl1.Panel2.ResumeLayout(false);
            this.splitControl1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitControl1)).EndInit();
            this.splitControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel3)).EndInit();
            this.navigationBarPanel3.ResumeLayout(false);
            this.navigationBarPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelColumns)).EndInit();
            this.panelColumns.ResumeLayout(false);
            this.panelColumns.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelEntities)).EndInit();
            this.panelEntities.ResumeLayout(false);
            this.panelEntities.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSettings)).EndInit();
            this.panelSettings.ResumeLayout(false);
            this.panelSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
