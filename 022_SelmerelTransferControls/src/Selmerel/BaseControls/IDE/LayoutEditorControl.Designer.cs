using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.IDE
{
	partial class LayoutEditorControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components=null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
            base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer();
            Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer1 = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.groupBoxLayoutEditor = new System.Windows.Forms.GroupBox();
            this.dataGridView = new SelmerelDataGridView();
            this.navigationBarPanelTree = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.toolbar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panelTree = new System.Windows.Forms.Panel();
            this.labelTreeHeading = new System.Windows.Forms.Label();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panelRight = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.groupBoxNodeProperties = new System.Windows.Forms.GroupBox();
            this.propertyGridNodeLevelProperties = new System.Windows.Forms.PropertyGrid();
            this.metaObjectTree = new Selmerel.BaseControls.IDE.MetaObjectTree();
            this.groupBoxLayoutEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelTree)).BeginInit();
            this.navigationBarPanelTree.SuspendLayout();
            this.panelTree.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.groupBoxNodeProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLayoutEditor
            // 
            this.groupBoxLayoutEditor.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxLayoutEditor.Controls.Add(this.dataGridView);
            this.groupBoxLayoutEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxLayoutEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxLayoutEditor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxLayoutEditor.Location = new System.Drawing.Point(0, 106);
            this.groupBoxLayoutEditor.Margin = new System.Windows.Forms.Padding(16, 15, 16, 15);
            this.groupBoxLayoutEditor.Name = "groupBoxLayoutEditor";
            this.groupBoxLayoutEditor.Padding = new System.Windows.Forms.Padding(11, 6, 11, 10);
            this.groupBoxLayoutEditor.Size = new System.Drawing.Size(546, 518);
            this.groupBoxLayoutEditor.TabIndex = 1;
            this.groupBoxLayoutEditor.TabStop = false;
            this.groupBoxLayoutEditor.Text = "Object Layout";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeight = 29;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.DisplayDeleteCommand = true;
            this.dataGridView.DisplayNullValues = false;
            this.dataGridView.DisplayRowNumbers = false;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.GridColor = System.Drawing.Color.LightGray;
            this.dataGridView.Location = new System.Drawing.Point(11, 20);
            this.dataGridView.Margin = new System.Windows.Forms.Padding(4, 12, 4, 4);
            this.dataGridView.MRUTag = null;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersWidth = 38;
            this.dataGridView.ShowCellToolTips = false;
            this.dataGridView.Size = new System.Drawing.Size(524, 488);
            this.dataGridView.TabIndex = 4;
            // 
            // navigationBarPanelTree
            // 
            this.navigationBarPanelTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.navigationBarPanelTree.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanelTree.Controls.Add(this.metaObjectTree);
            this.navigationBarPanelTree.Controls.Add(this.toolbar);
            this.navigationBarPanelTree.Location = new System.Drawing.Point(0, 22);
            this.navigationBarPanelTree.Margin = new System.Windows.Forms.Padding(5);
            this.navigationBarPanelTree.Name = "navigationBarPanelTree";
            metroLightNavigationBarRenderer1.NavigationBarBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            metroLightNavigationBarRenderer1.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            metroLightNavigationBarRenderer1.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationBarHeaderPadding = 7;
            metroLightNavigationBarRenderer1.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer1.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.navigationBarPanelTree.Renderer = metroLightNavigationBarRenderer1;
            this.navigationBarPanelTree.Size = new System.Drawing.Size(267, 599);
            this.navigationBarPanelTree.TabIndex = 2;
            this.navigationBarPanelTree.Text = "navigationBarPanel1";
            // 
            // toolbar
            // 
            this.toolbar.BackColor = System.Drawing.SystemColors.Window;
            this.toolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbar.Location = new System.Drawing.Point(1, 1);
            this.toolbar.Margin = new System.Windows.Forms.Padding(5);
            this.toolbar.Name = "toolbar";
            newMetroLightBarRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223)))));
            newMetroLightBarRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
            newMetroLightBarRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240)))));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Raised, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.ToolBarImageMargin = 5;
            this.toolbar.Renderer = newMetroLightBarRenderer1;
            this.toolbar.Size = new System.Drawing.Size(265, 30);
            this.toolbar.TabIndex = 1;
            this.toolbar.Text = "selmerelToolbar1";
            // 
            // panelTree
            // 
            this.panelTree.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelTree.Controls.Add(this.labelTreeHeading);
            this.panelTree.Controls.Add(this.navigationBarPanelTree);
            this.panelTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelTree.Location = new System.Drawing.Point(0, 0);
            this.panelTree.Margin = new System.Windows.Forms.Padding(5);
            this.panelTree.Name = "panelTree";
            this.panelTree.Size = new System.Drawing.Size(267, 624);
            this.panelTree.TabIndex = 3;
            // 
            // labelTreeHeading
            // 
            this.labelTreeHeading.AutoSize = true;
            this.labelTreeHeading.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelTreeHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTreeHeading.Location = new System.Drawing.Point(0, 0);
            this.labelTreeHeading.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTreeHeading.Name = TreeHeadingLabelName;
            this.labelTreeHeading.Size = new System.Drawing.Size(46, 17);
            this.labelTreeHeading.TabIndex = 3;
            this.labelTreeHeading.Text = "label1";
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.Window;
            this.splitter.Location = new System.Drawing.Point(267, 0);
            this.splitter.Margin = new System.Windows.Forms.Padding(5);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(4, 624);
            this.splitter.TabIndex = 4;
            this.splitter.TabStop = false;
            // 
            // panelRight
            // 
            this.panelRight.BackColor = System.Drawing.SystemColors.Window;
            this.panelRight.Controls.Add(this.splitter1);
            this.panelRight.Controls.Add(this.groupBoxLayoutEditor);
            this.panelRight.Controls.Add(this.groupBoxNodeProperties);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(271, 0);
            this.panelRight.Margin = new System.Windows.Forms.Padding(5);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(546, 624);
            this.panelRight.TabIndex = 5;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.Window;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 106);
            this.splitter1.Margin = new System.Windows.Forms.Padding(5);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(546, 4);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // groupBoxNodeProperties
            // 
            this.groupBoxNodeProperties.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxNodeProperties.Controls.Add(this.propertyGridNodeLevelProperties);
            this.groupBoxNodeProperties.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxNodeProperties.Location = new System.Drawing.Point(0, 0);
            this.groupBoxNodeProperties.Margin = new System.Windows.Forms.Padding(5);
            this.groupBoxNodeProperties.Name = "groupBoxNodeProperties";
            this.groupBoxNodeProperties.Padding = new System.Windows.Forms.Padding(5);
            this.groupBoxNodeProperties.Size = new System.Drawing.Size(546, 106);
            this.groupBoxNodeProperties.TabIndex = 2;
            this.groupBoxNodeProperties.TabStop = false;
            this.groupBoxNodeProperties.Text = "Node Level Properties";
            this.groupBoxNodeProperties.Visible = false;
            // 
            // propertyGridNodeLevelProperties
            // 
            this.propertyGridNodeLevelProperties.BackColor = System.Drawing.SystemColors.Window;
            this.propertyGridNodeLevelProperties.CommandsBackColor = System.Drawing.SystemColors.Window;
            this.propertyGridNodeLevelProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridNodeLevelProperties.HelpBackColor = System.Drawing.SystemColors.Window;
            this.propertyGridNodeLevelProperties.HelpVisible = false;
            this.propertyGridNodeLevelProperties.LineColor = System.Drawing.SystemColors.ControlDark;
            this.propertyGridNodeLevelProperties.Location = new System.Drawing.Point(5, 20);
            this.propertyGridNodeLevelProperties.Margin = new System.Windows.Forms.Padding(5);
            this.propertyGridNodeLevelProperties.Name = "propertyGridNodeLevelProperties";
            this.propertyGridNodeLevelProperties.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGridNodeLevelProperties.Size = new System.Drawing.Size(536, 81);
            this.propertyGridNodeLevelProperties.TabIndex = 0;
            this.propertyGridNodeLevelProperties.ToolbarVisible = false;
            // 
            // metaObjectTree
            // 
            this.metaObjectTree.BackColor = System.Drawing.SystemColors.Window;
            this.metaObjectTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.metaObjectTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metaObjectTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.metaObjectTree.HideSelection = false;
            this.metaObjectTree.Location = new System.Drawing.Point(1, 31);
            this.metaObjectTree.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.metaObjectTree.MultiSelect = false;
            this.metaObjectTree.Name = "metaObjectTree";
            this.metaObjectTree.NodeOrder = Selmerel.WindowsControls.NodeOrder.Ascending;
            this.metaObjectTree.PathSeparator = ".";
            this.metaObjectTree.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.metaObjectTree.ShowCheckBoxes = false;
            this.metaObjectTree.ShowChildNodes = true;
            this.metaObjectTree.ShowContextMenu = true;
            this.metaObjectTree.ShowDataTypes = true;
            this.metaObjectTree.ShowElementNode = true;
            this.metaObjectTree.ShowNodeToolTips = true;
            this.metaObjectTree.Size = new System.Drawing.Size(265, 567);
            this.metaObjectTree.SkipSort = false;
            this.metaObjectTree.TabIndex = 0;
            // 
            // LayoutEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.panelTree);
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "LayoutEditorControl";
            this.Size = new System.Drawing.Size(817, 624);
            this.groupBoxLayoutEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelTree)).EndInit();
            this.navigationBarPanelTree.ResumeLayout(false);
            this.panelTree.ResumeLayout(false);
            this.panelTree.PerformLayout();
            this.panelRight.ResumeLayout(false);
            this.groupBoxNodeProperties.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private MetaObjectTree metaObjectTree;
        private System.Windows.Forms.GroupBox groupBoxLayoutEditor;
        private SelmerelDataGridView dataGridView;
        private Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanelTree;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar toolbar;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panelTree;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.GroupBox groupBoxNodeProperties;
        private System.Windows.Forms.PropertyGrid propertyGridNodeLevelProperties;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label labelTreeHeading;
	}
}
