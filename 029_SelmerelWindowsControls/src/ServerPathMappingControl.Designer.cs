using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    partial class ServerPathMappingControl
    {
        private IContainer components = null;
        private Selmerel.BaseControls.SplitControl splitControl1;
        private DataGridView dataGridViewPathMappings;
        private GroupBox groupBox2;
        private Label labelSmbPath;
        private FilePathTextBoxAndButtonWithCloudControl windowsPathControl;
        private TextBox textBoxSmbPath;
        private GroupBox groupBox1;
        private Selmerel.BaseControls.SplitControl splitControl2;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar;
        private CheckBox IsLinuxMappedPathCtrl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer1 = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.splitControl1 = new Selmerel.BaseControls.SplitControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dataGridViewPathMappings = new System.Windows.Forms.DataGridView();
            this.splitControl2 = new Selmerel.BaseControls.SplitControl();
            this.toolBar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.IsLinuxMappedPathCtrl = new System.Windows.Forms.CheckBox();
            this.textBoxSmbPath = new System.Windows.Forms.TextBox();
            this.labelSmbPath = new System.Windows.Forms.Label();
            this.windowsPathControl = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitControl1)).BeginInit();
            ((System.Windows.Forms.SplitContainer)(this.splitControl1)).Panel1.SuspendLayout();
            ((System.Windows.Forms.SplitContainer)(this.splitControl1)).Panel2.SuspendLayout();
            this.splitControl1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPathMappings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitControl2)).BeginInit();
            ((System.Windows.Forms.SplitContainer)(this.splitControl2)).Panel1.SuspendLayout();
            ((System.Windows.Forms.SplitContainer)(this.splitControl2)).Panel2.SuspendLayout();
            this.splitControl2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitControl1
            // 
            this.splitControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitControl1.Location = new System.Drawing.Point(0, 0);
            this.splitControl1.Margin = new System.Windows.Forms.Padding(0);
            this.splitControl1.Name = "splitControl1";
            this.splitControl1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitControl1.Panel1
            // 
            this.splitControl1.Panel1.Controls.Add(this.groupBox2);
            // 
            // splitControl1.Panel2
            // 
            this.splitControl1.Panel2.Controls.Add(this.splitControl2);
            this.splitControl1.Size = new System.Drawing.Size(1522, 1115);
            this.splitControl1.SplitterDistance = 424;
            this.splitControl1.SplitterWidth = 6;
            this.splitControl1.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dataGridViewPathMappings);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBox2.Size = new System.Drawing.Size(1522, 424);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Path Mappings";
            // 
            // dataGridViewPathMappings
            // 
            this.dataGridViewPathMappings.AllowUserToAddRows = false;
            this.dataGridViewPathMappings.AllowUserToDeleteRows = false;
            this.dataGridViewPathMappings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPathMappings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewPathMappings.Location = new System.Drawing.Point(4, 24);
            this.dataGridViewPathMappings.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dataGridViewPathMappings.Name = "dataGridViewPathMappings";
            this.dataGridViewPathMappings.ReadOnly = true;
            this.dataGridViewPathMappings.Size = new System.Drawing.Size(1514, 395);
            this.dataGridViewPathMappings.TabIndex = 0;
            // 
            // splitControl2
            // 
            this.splitControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitControl2.IsSplitterFixed = true;
            this.splitControl2.Location = new System.Drawing.Point(0, 0);
            this.splitControl2.Margin = new System.Windows.Forms.Padding(0);
            this.splitControl2.Name = "splitControl2";
            this.splitControl2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitControl2.Panel1
            // 
            this.splitControl2.Panel1.Controls.Add(this.toolBar);
            // 
            // splitControl2.Panel2
            // 
            this.splitControl2.Panel2.Controls.Add(this.groupBox1);
            this.splitControl2.Size = new System.Drawing.Size(1522, 685);
            this.splitControl2.SplitterDistance = 69;
            this.splitControl2.SplitterWidth = 2;
            this.splitControl2.TabIndex = 17;
            // 
            // toolBar
            // 
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Margin = new System.Windows.Forms.Padding(0);
            this.toolBar.Name = "toolBar";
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
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder((QuaneniaSoftware.Drawing.SimpleBorderStyle)3, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
            newMetroLightBarRenderer1.ToolBarImageMargin = 5;
            this.toolBar.Renderer = newMetroLightBarRenderer1;
            this.toolBar.Size = new System.Drawing.Size(1522, 30);
            this.toolBar.TabIndex = 0;
            this.toolBar.Text = "selmerelToolbar1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.IsLinuxMappedPathCtrl);
            this.groupBox1.Controls.Add(this.textBoxSmbPath);
            this.groupBox1.Controls.Add(this.labelSmbPath);
            this.groupBox1.Controls.Add(this.windowsPathControl);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(1522, 614);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Edit Mapping";
            // 
            // IsLinuxMappedPathCtrl
            // 
            this.IsLinuxMappedPathCtrl.AutoSize = true;
            this.IsLinuxMappedPathCtrl.Location = new System.Drawing.Point(20, 29);
            this.IsLinuxMappedPathCtrl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.IsLinuxMappedPathCtrl.Name = "IsLinuxMappedPathCtrl";
            this.IsLinuxMappedPathCtrl.Size = new System.Drawing.Size(154, 24);
            this.IsLinuxMappedPathCtrl.TabIndex = 16;
            this.IsLinuxMappedPathCtrl.Text = "Is Linux Mapping";
            this.IsLinuxMappedPathCtrl.UseVisualStyleBackColor = true;
            // 
            // textBoxSmbPath
            // 
            this.textBoxSmbPath.Enabled = false;
            this.textBoxSmbPath.Location = new System.Drawing.Point(129, 180);
            this.textBoxSmbPath.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxSmbPath.Name = "textBoxSmbPath";
            this.textBoxSmbPath.Size = new System.Drawing.Size(626, 26);
            this.textBoxSmbPath.TabIndex = 9;
            // 
            // labelSmbPath
            // 
            this.labelSmbPath.AutoSize = true;
            this.labelSmbPath.Location = new System.Drawing.Point(15, 183);
            this.labelSmbPath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSmbPath.Name = "labelSmbPath";
            this.labelSmbPath.Size = new System.Drawing.Size(96, 20);
            this.labelSmbPath.TabIndex = 15;
            this.labelSmbPath.Text = "Server Path:";

            // 
            // windowsPathControl
            // 
            ((System.Windows.Forms.Control)(this.windowsPathControl)).BackColor = System.Drawing.Color.White;
            this.windowsPathControl.Description = "";
            this.windowsPathControl.IsDirectory = true;
            this.windowsPathControl.DirectoryDefaultTag = "GeneralDirectory";
            ((System.Windows.Forms.Control)(this.windowsPathControl)).Enabled = false;
            ((System.Windows.Forms.Control)(this.windowsPathControl)).ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.windowsPathControl.FilePathLabelText = "File Path:";
            this.windowsPathControl.AllowFileEdit = true;
            this.windowsPathControl.FileTypes = Selmerel.Core.FileTypes.ServerPathMapping;
            ((System.Windows.Forms.Control)(this.windowsPathControl)).Location = new System.Drawing.Point(9, 68);
            ((System.Windows.Forms.Control)(this.windowsPathControl)).Margin = new System.Windows.Forms.Padding(8, 8, 8, 8);
            ((System.Windows.Forms.Control)(this.windowsPathControl)).Name = "windowsPathControl";
            ((System.Windows.Forms.Control)(this.windowsPathControl)).Size = new System.Drawing.Size(828, 98);
            this.windowsPathControl.TabIndex = 8;
            ((BaseUserControl)(this.windowsPathControl)).AllowSkinning = true;
            ((BaseUserControl)(this.windowsPathControl)).ApplyControlFormatting = false;
            this.windowsPathControl.DesignerContext = null;
            this.windowsPathControl.FileContext = null;
            this.windowsPathControl.FileUsage = Selmerel.Core.FileUsage.Write;
            this.windowsPathControl.SuspendFocusBasedNotification = false;
            // 
            // ServerPathMappingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitControl1);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ServerPathMappingControl";
            this.Size = new System.Drawing.Size(1522, 1115);
            ((System.Windows.Forms.SplitContainer)(this.splitControl1)).Panel1.ResumeLayout(false);
            ((System.Windows.Forms.SplitContainer)(this.splitControl1)).Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitControl1)).EndInit();
            this.splitControl1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPathMappings)).EndInit();
            ((System.Windows.Forms.SplitContainer)(this.splitControl2)).Panel1.ResumeLayout(false);
            ((System.Windows.Forms.SplitContainer)(this.splitControl2)).Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitControl2)).EndInit();
            this.splitControl2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
