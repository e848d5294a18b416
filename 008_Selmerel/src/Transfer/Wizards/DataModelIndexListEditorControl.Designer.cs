namespace Selmerel.Transfer.Wizards
{
	partial class DataModelIndexListEditorControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
			Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer1 = new Selmerel.IDE.NewMetroLightBarRenderer();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			this.scMain = new System.Windows.Forms.SplitContainer();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.IndexListBox = new System.Windows.Forms.ListBox();
			this.toolbarIndexListControl = new Selmerel.IDE.SelmerelToolbar();
			this.groupBoxEditIndex = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.groupBoxIndexColumns = new System.Windows.Forms.GroupBox();
			this.dataGridViewColumns = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.groupBoxIndexIncludeColumns = new System.Windows.Forms.GroupBox();
			this.dataGridViewIncludeColumns = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.groupBoxIndexProperties = new System.Windows.Forms.GroupBox();
			this.CheckBoxColumnStore = new System.Windows.Forms.CheckBox();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.checkBoxIsUniqueConstraint = new System.Windows.Forms.CheckBox();
			this.checkBoxIsPrimaryKey = new System.Windows.Forms.CheckBox();
			this.checkBoxIsUnique = new System.Windows.Forms.CheckBox();
			this.checkBoxIsClustered = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.labelIndexSelect = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.scMain)).BeginInit();
			this.scMain.Panel1.SuspendLayout();
			this.scMain.Panel2.SuspendLayout();
			this.scMain.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBoxEditIndex.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBoxIndexColumns.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumns)).BeginInit();
			this.groupBoxIndexIncludeColumns.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewIncludeColumns)).BeginInit();
			this.groupBoxIndexProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// scMain
			// 
			this.scMain.BackColor = System.Drawing.SystemColors.Window;
			this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scMain.Location = new System.Drawing.Point(0, 0);
			this.scMain.Name = "scMain";
			// 
			// scMain.Panel1
			// 
			this.scMain.Panel1.BackColor = System.Drawing.SystemColors.Window;
			this.scMain.Panel1.Controls.Add(this.groupBox1);
			this.scMain.Panel1MinSize = 95;
			// 
			// scMain.Panel2
			// 
			this.scMain.Panel2.BackColor = System.Drawing.SystemColors.Window;
			this.scMain.Panel2.Controls.Add(this.groupBoxEditIndex);
			this.scMain.Size = new System.Drawing.Size(961, 469);
			this.scMain.SplitterDistance = 311;
			this.scMain.SplitterWidth = 8;
			this.scMain.TabIndex = 4;
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.Add(this.IndexListBox);
			this.groupBox1.Controls.Add(this.toolbarIndexListControl);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.groupBox1.Size = new System.Drawing.Size(311, 469);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Index List";
			// 
			// IndexListBox
			// 
			this.IndexListBox.BackColor = System.Drawing.SystemColors.Window;
			this.IndexListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.IndexListBox.FormattingEnabled = true;
			this.IndexListBox.Location = new System.Drawing.Point(5, 48);
			this.IndexListBox.Name = "IndexListBox";
			this.IndexListBox.Size = new System.Drawing.Size(301, 416);
			this.IndexListBox.TabIndex = 1;
			// 
			// toolbarIndexListControl
			// 
			this.toolbarIndexListControl.BackColor = System.Drawing.SystemColors.Window;
			this.toolbarIndexListControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbarIndexListControl.Location = new System.Drawing.Point(5, 18);
			this.toolbarIndexListControl.Name = "toolbarIndexListControl";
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
			newMetroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Double, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
			newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			newMetroLightBarRenderer1.ToolBarImageMargin = 5;
			this.toolbarIndexListControl.Renderer = newMetroLightBarRenderer1;
			this.toolbarIndexListControl.Size = new System.Drawing.Size(301, 30);
			this.toolbarIndexListControl.TabIndex = 5;
			this.toolbarIndexListControl.Text = "selmerelToolbar1";
			// 
			// groupBoxEditIndex
			// 
			this.groupBoxEditIndex.AutoSize = true;
			this.groupBoxEditIndex.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxEditIndex.Controls.Add(this.panel1);
			this.groupBoxEditIndex.Controls.Add(this.groupBoxIndexProperties);
			this.groupBoxEditIndex.Controls.Add(this.labelIndexSelect);
			this.groupBoxEditIndex.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxEditIndex.Location = new System.Drawing.Point(0, 0);
			this.groupBoxEditIndex.Name = "groupBoxEditIndex";
			this.groupBoxEditIndex.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.groupBoxEditIndex.Size = new System.Drawing.Size(642, 469);
			this.groupBoxEditIndex.TabIndex = 0;
			this.groupBoxEditIndex.TabStop = false;
			this.groupBoxEditIndex.Text = "Edit Index";
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.AutoScrollMinSize = new System.Drawing.Size(600, 0);
			this.panel1.Controls.Add(this.splitContainer1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(5, 127);
			this.panel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(632, 337);
			this.panel1.TabIndex = 25;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.groupBoxIndexColumns);
			this.splitContainer1.Panel1MinSize = 100;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.groupBoxIndexIncludeColumns);
			this.splitContainer1.Panel2MinSize = 100;
			this.splitContainer1.Size = new System.Drawing.Size(632, 337);
			this.splitContainer1.SplitterDistance = 420;
			this.splitContainer1.SplitterWidth = 3;
			this.splitContainer1.TabIndex = 1;
			// 
			// groupBoxIndexColumns
			// 
			this.groupBoxIndexColumns.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.groupBoxIndexColumns.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxIndexColumns.Controls.Add(this.dataGridViewColumns);
			this.groupBoxIndexColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxIndexColumns.Location = new System.Drawing.Point(0, 0);
			this.groupBoxIndexColumns.Name = "groupBoxIndexColumns";
			this.groupBoxIndexColumns.Padding = new System.Windows.Forms.Padding(10, 10, 10, 10);
			this.groupBoxIndexColumns.Size = new System.Drawing.Size(420, 337);
			this.groupBoxIndexColumns.TabIndex = 24;
			this.groupBoxIndexColumns.TabStop = false;
			this.groupBoxIndexColumns.Text = "Columns";
			// 
			// dataGridViewColumns
			// 
			this.dataGridViewColumns.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridViewColumns.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewColumns.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewColumns.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridViewColumns.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewColumns.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewColumns.DefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewColumns.DisplayDeleteCommand = true;
			this.dataGridViewColumns.DisplayNullValues = false;
			this.dataGridViewColumns.DisplayRowNumbers = false;
			this.dataGridViewColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewColumns.GridColor = System.Drawing.Color.LightGray;
			this.dataGridViewColumns.Location = new System.Drawing.Point(10, 23);
			this.dataGridViewColumns.MRUTag = null;
			this.dataGridViewColumns.Name = "dataGridViewColumns";
			this.dataGridViewColumns.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewColumns.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.dataGridViewColumns.RowHeadersWidth = 38;
			this.dataGridViewColumns.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridViewColumns.ShowCellToolTips = false;
			this.dataGridViewColumns.Size = new System.Drawing.Size(400, 304);
			this.dataGridViewColumns.TabIndex = 0;
			// 
			// groupBoxIndexIncludeColumns
			// 
			this.groupBoxIndexIncludeColumns.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxIndexIncludeColumns.Controls.Add(this.dataGridViewIncludeColumns);
			this.groupBoxIndexIncludeColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxIndexIncludeColumns.Location = new System.Drawing.Point(0, 0);
			this.groupBoxIndexIncludeColumns.Name = "groupBoxIndexIncludeColumns";
			this.groupBoxIndexIncludeColumns.Padding = new System.Windows.Forms.Padding(10, 10, 10, 10);
			this.groupBoxIndexIncludeColumns.Size = new System.Drawing.Size(209, 337);
			this.groupBoxIndexIncludeColumns.TabIndex = 25;
			this.groupBoxIndexIncludeColumns.TabStop = false;
			this.groupBoxIndexIncludeColumns.Text = "Include Columns";
			// 
			// dataGridViewIncludeColumns
			// 
			this.dataGridViewIncludeColumns.AllowUserToResizeRows = false;
			dataGridViewCellStyle5.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridViewIncludeColumns.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
			this.dataGridViewIncludeColumns.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewIncludeColumns.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridViewIncludeColumns.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewIncludeColumns.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
			this.dataGridViewIncludeColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle7.NullValue = null;
			dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewIncludeColumns.DefaultCellStyle = dataGridViewCellStyle7;
			this.dataGridViewIncludeColumns.DisplayDeleteCommand = true;
			this.dataGridViewIncludeColumns.DisplayNullValues = false;
			this.dataGridViewIncludeColumns.DisplayRowNumbers = false;
			this.dataGridViewIncludeColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewIncludeColumns.GridColor = System.Drawing.Color.LightGray;
			this.dataGridViewIncludeColumns.Location = new System.Drawing.Point(10, 23);
			this.dataGridViewIncludeColumns.MRUTag = null;
			this.dataGridViewIncludeColumns.Name = "dataGridViewIncludeColumns";
			this.dataGridViewIncludeColumns.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewIncludeColumns.RowHeadersDefaultCellStyle = dataGridViewCellStyle8;
			this.dataGridViewIncludeColumns.RowHeadersWidth = 38;
			this.dataGridViewIncludeColumns.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridViewIncludeColumns.ShowCellToolTips = false;
			this.dataGridViewIncludeColumns.Size = new System.Drawing.Size(189, 304);
			this.dataGridViewIncludeColumns.TabIndex = 0;
			// 
			// groupBoxIndexProperties
			// 
			this.groupBoxIndexProperties.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxIndexProperties.Controls.Add(this.CheckBoxColumnStore);
			this.groupBoxIndexProperties.Controls.Add(this.textBoxName);
			this.groupBoxIndexProperties.Controls.Add(this.checkBoxIsUniqueConstraint);
			this.groupBoxIndexProperties.Controls.Add(this.checkBoxIsPrimaryKey);
			this.groupBoxIndexProperties.Controls.Add(this.checkBoxIsUnique);
			this.groupBoxIndexProperties.Controls.Add(this.checkBoxIsClustered);
			this.groupBoxIndexProperties.Controls.Add(this.label2);
			this.groupBoxIndexProperties.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxIndexProperties.Location = new System.Drawing.Point(5, 31);
			this.groupBoxIndexProperties.Name = "groupBoxIndexProperties";
			this.groupBoxIndexProperties.Padding = new System.Windows.Forms.Padding(10, 10, 10, 10);
			this.groupBoxIndexProperties.Size = new System.Drawing.Size(632, 96);
			this.groupBoxIndexProperties.TabIndex = 22;
			this.groupBoxIndexProperties.TabStop = false;
			this.groupBoxIndexProperties.Text = "Index Properties";
			// 
			// CheckBoxColumnStore
			// 
			this.CheckBoxColumnStore.AutoSize = true;
			this.CheckBoxColumnStore.BackColor = System.Drawing.SystemColors.Window;
			this.CheckBoxColumnStore.Location = new System.Drawing.Point(253, 46);
			this.CheckBoxColumnStore.Name = "CheckBoxColumnStore";
			this.CheckBoxColumnStore.Size = new System.Drawing.Size(89, 17);
			this.CheckBoxColumnStore.TabIndex = 7;
			this.CheckBoxColumnStore.Text = "Column Store";
			this.CheckBoxColumnStore.UseVisualStyleBackColor = false;
			this.CheckBoxColumnStore.Visible = false;
			// 
			// textBoxName
			// 
			this.textBoxName.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxName.Location = new System.Drawing.Point(70, 20);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(192, 20);
			this.textBoxName.TabIndex = 6;
			// 
			// checkBoxIsUniqueConstraint
			// 
			this.checkBoxIsUniqueConstraint.AutoSize = true;
			this.checkBoxIsUniqueConstraint.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxIsUniqueConstraint.Location = new System.Drawing.Point(16, 73);
			this.checkBoxIsUniqueConstraint.Name = "checkBoxIsUniqueConstraint";
			this.checkBoxIsUniqueConstraint.Size = new System.Drawing.Size(110, 17);
			this.checkBoxIsUniqueConstraint.TabIndex = 5;
			this.checkBoxIsUniqueConstraint.Text = "Unique Constraint";
			this.checkBoxIsUniqueConstraint.UseVisualStyleBackColor = false;
			// 
			// checkBoxIsPrimaryKey
			// 
			this.checkBoxIsPrimaryKey.AutoSize = true;
			this.checkBoxIsPrimaryKey.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxIsPrimaryKey.Location = new System.Drawing.Point(140, 73);
			this.checkBoxIsPrimaryKey.Name = "checkBoxIsPrimaryKey";
			this.checkBoxIsPrimaryKey.Size = new System.Drawing.Size(81, 17);
			this.checkBoxIsPrimaryKey.TabIndex = 1;
			this.checkBoxIsPrimaryKey.Text = "Primary Key";
			this.checkBoxIsPrimaryKey.UseVisualStyleBackColor = false;
			// 
			// checkBoxIsUnique
			// 
			this.checkBoxIsUnique.AutoSize = true;
			this.checkBoxIsUnique.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxIsUnique.Location = new System.Drawing.Point(140, 46);
			this.checkBoxIsUnique.Name = "checkBoxIsUnique";
			this.checkBoxIsUnique.Size = new System.Drawing.Size(60, 17);
			this.checkBoxIsUnique.TabIndex = 4;
			this.checkBoxIsUnique.Text = "Unique";
			this.checkBoxIsUnique.UseVisualStyleBackColor = false;
			// 
			// checkBoxIsClustered
			// 
			this.checkBoxIsClustered.AutoSize = true;
			this.checkBoxIsClustered.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxIsClustered.Location = new System.Drawing.Point(16, 46);
			this.checkBoxIsClustered.Name = "checkBoxIsClustered";
			this.checkBoxIsClustered.Size = new System.Drawing.Size(70, 17);
			this.checkBoxIsClustered.TabIndex = 2;
			this.checkBoxIsClustered.Text = "Clustered";
			this.checkBoxIsClustered.UseVisualStyleBackColor = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(13, 23);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Name";
			// 
			// labelIndexSelect
			// 
			this.labelIndexSelect.AutoSize = true;
			this.labelIndexSelect.BackColor = System.Drawing.SystemColors.Window;
			this.labelIndexSelect.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelIndexSelect.Location = new System.Drawing.Point(5, 18);
			this.labelIndexSelect.Name = "labelIndexSelect";
			this.labelIndexSelect.Size = new System.Drawing.Size(168, 13);
			this.labelIndexSelect.TabIndex = 23;
			this.labelIndexSelect.Text = "Select an index from the list to edit";
			// 
			// DataModelIndexListEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.scMain);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "DataModelIndexListEditorControl";
			this.Size = new System.Drawing.Size(961, 469);
			this.scMain.Panel1.ResumeLayout(false);
			this.scMain.Panel2.ResumeLayout(false);
			this.scMain.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
			this.scMain.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBoxEditIndex.ResumeLayout(false);
			this.groupBoxEditIndex.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.groupBoxIndexColumns.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumns)).EndInit();
			this.groupBoxIndexIncludeColumns.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewIncludeColumns)).EndInit();
			this.groupBoxIndexProperties.ResumeLayout(false);
			this.groupBoxIndexProperties.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox IndexListBox;
		private System.Windows.Forms.SplitContainer scMain;
		private Selmerel.IDE.SelmerelToolbar toolbarIndexListControl;
		private System.Windows.Forms.GroupBox groupBoxEditIndex;
		private Selmerel.WindowsControls.SelmerelDataGridView dataGridViewColumns;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBoxIndexProperties;
		private System.Windows.Forms.CheckBox CheckBoxColumnStore;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.CheckBox checkBoxIsUniqueConstraint;
		private System.Windows.Forms.CheckBox checkBoxIsPrimaryKey;
		private System.Windows.Forms.CheckBox checkBoxIsUnique;
		private System.Windows.Forms.CheckBox checkBoxIsClustered;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelIndexSelect;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.GroupBox groupBoxIndexColumns;
		private System.Windows.Forms.GroupBox groupBoxIndexIncludeColumns;
		private Selmerel.WindowsControls.SelmerelDataGridView dataGridViewIncludeColumns;
	}
}
