namespace Selmerel.WindowsControls
{
    using Localization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Selmerel.IDE;
    using Selmerel.Core;
    using Selmerel.Core.Files;
    using Selmerel.BaseControls;
    using Selmerel.Transfer;
    using Selmerel.Transfer.Dataflow;

    public partial class FilePathBrowserControl : BaseUserControl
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
            if (disposing && (components != null))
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
            NewMetroLightBarRenderer selmerelBarRenderer1 = new NewMetroLightBarRenderer();
            this.panelCloud = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.fsFileProviderPickBucketControl1 = new FSFileProviderPickBucketControl();
            this.toolbarLeft = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.fsFileProviderPickFileControl1 = new FSFileProviderPickFileControl();
            this.toolbarRight = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.labelRecent = new System.Windows.Forms.Label();
            this.panelLocal = new System.Windows.Forms.Panel();
            this.listViewLocal = new System.Windows.Forms.ListView();
            this.columnPath = new System.Windows.Forms.ColumnHeader();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.comboBoxFilePath = new System.Windows.Forms.ComboBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.recentCloudPathControl1 = new Selmerel.WindowsControls.File_Browser.RecentCloudPathControl();
            this.panelFileName = new System.Windows.Forms.Panel();
            this.enumComboBoxFilter = new Selmerel.WindowsControls.EnumComboBox();
            this.panelRecent = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panelFileName.SuspendLayout();
            this.panelRecent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCloud
            // 
            this.panelCloud.BackColor = System.Drawing.SystemColors.Window;
            this.panelCloud.Location = new System.Drawing.Point(6, 6);
            this.panelCloud.Name = "panelCloud";
            this.panelCloud.Size = new System.Drawing.Size(200, 14);
            this.panelCloud.TabIndex = 0;
            // 
            // splitContainer
            // 
            this.splitContainer.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 41);
            this.splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer.Panel1.Controls.Add(this.fsFileProviderPickBucketControl1);
            this.splitContainer.Panel1.Controls.Add(this.toolbarLeft);
            this.splitContainer.Panel1MinSize = 160;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer.Panel2.Controls.Add(this.fsFileProviderPickFileControl1);
            this.splitContainer.Panel2.Controls.Add(this.toolbarRight);
            this.splitContainer.Size = new System.Drawing.Size(767, 446);
            this.splitContainer.SplitterDistance = 180;
            this.splitContainer.TabIndex = 33;
            // 
            // fsFileProviderPickBucketControl1
            // 
            this.fsFileProviderPickBucketControl1.AllowSkinning = true;
            this.fsFileProviderPickBucketControl1.ApplyControlFormatting = false;
            this.fsFileProviderPickBucketControl1.AutoScroll = true;
            this.fsFileProviderPickBucketControl1.BackColor = System.Drawing.SystemColors.Window;
            this.fsFileProviderPickBucketControl1.CurrentNode = null;
            this.fsFileProviderPickBucketControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fsFileProviderPickBucketControl1.ItemList = null;
            this.fsFileProviderPickBucketControl1.Location = new System.Drawing.Point(0, 23);
            this.fsFileProviderPickBucketControl1.Name = "fsFileProviderPickBucketControl1";
            this.fsFileProviderPickBucketControl1.Size = new System.Drawing.Size(160, 423);
            this.fsFileProviderPickBucketControl1.TabIndex = 0;
            // 
            // toolbarLeft
            // 
            this.toolbarLeft.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarLeft.Location = new System.Drawing.Point(0, 0);
            this.toolbarLeft.Name = "toolbarLeft";
            this.toolbarLeft.Renderer = selmerelBarRenderer1;
            this.toolbarLeft.Size = new System.Drawing.Size(160, 23);
            this.toolbarLeft.TabIndex = 3;
            this.toolbarLeft.Text = "selmerelToolbar2";
            // 
            // fsFileProviderPickFileControl1
            // 
            this.fsFileProviderPickFileControl1.AllowSkinning = true;
            this.fsFileProviderPickFileControl1.ApplyControlFormatting = false;
            this.fsFileProviderPickFileControl1.AutoScroll = true;
            this.fsFileProviderPickFileControl1.BackColor = System.Drawing.SystemColors.Window;
            this.fsFileProviderPickFileControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fsFileProviderPickFileControl1.enable = false;
            this.fsFileProviderPickFileControl1.IsDirectory = false;
            this.fsFileProviderPickFileControl1.ItemList = null;
            this.fsFileProviderPickFileControl1.Location = new System.Drawing.Point(0, 23);
            this.fsFileProviderPickFileControl1.Name = "fsFileProviderPickFileControl1";
            this.fsFileProviderPickFileControl1.Size = new System.Drawing.Size(603, 423);
            this.fsFileProviderPickFileControl1.TabIndex = 0;
            // 
            // toolbarRight
            // 
            this.toolbarRight.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarRight.Location = new System.Drawing.Point(0, 0);
            this.toolbarRight.Name = "toolbarRight";
            this.toolbarRight.Renderer = selmerelBarRenderer1;
            this.toolbarRight.Size = new System.Drawing.Size(603, 23);
            this.toolbarRight.TabIndex = 1;
            this.toolbarRight.Text = "selmerelToolbar1";
            // 
            // labelRecent
            // 
            this.labelRecent.AutoSize = true;
            this.labelRecent.Location = new System.Drawing.Point(9, 15);
            this.labelRecent.Margin = new System.Windows.Forms.Padding(0);
            this.labelRecent.Name = "labelRecent";
            this.labelRecent.Size = new System.Drawing.Size(80, 13);
            this.labelRecent.TabIndex = 0;
            this.labelRecent.Text = "Recently Used:";
            // 
            // panelLocal
            // 
            this.panelLocal.BackColor = System.Drawing.SystemColors.Window;
            this.panelLocal.Location = new System.Drawing.Point(124, 190);
            this.panelLocal.Name = "panelLocal";
            this.panelLocal.Size = new System.Drawing.Size(200, 100);
            this.panelLocal.TabIndex = 1;
            // 
            // listViewLocal
            // 
            this.listViewLocal.BackColor = System.Drawing.SystemColors.Window;
            this.listViewLocal.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnPath,
            this.columnType});
            this.listViewLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewLocal.HideSelection = false;
            this.listViewLocal.Location = new System.Drawing.Point(0, 0);
            this.listViewLocal.Margin = new System.Windows.Forms.Padding(0);
            this.listViewLocal.MultiSelect = false;
            this.listViewLocal.Name = "listViewLocal";
            this.listViewLocal.Size = new System.Drawing.Size(200, 60);
            this.listViewLocal.TabIndex = 1;
            this.listViewLocal.UseCompatibleStateImageBehavior = false;
            this.listViewLocal.View = System.Windows.Forms.View.Details;
            // 
            // columnPath
            // 
            this.columnPath.Text = "Recent Files";
            this.columnPath.Width = 256;
            // 
            // columnType
            // 
            this.columnType.Text = "Type";
            // 
            // comboBoxFilePath
            // 
            this.comboBoxFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxFilePath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxFilePath.Location = new System.Drawing.Point(87, 14);
            this.comboBoxFilePath.Margin = new System.Windows.Forms.Padding(1);
            this.comboBoxFilePath.MinimumSize = new System.Drawing.Size(20, 0);
            this.comboBoxFilePath.Name = "comboBoxFilePath";
            this.comboBoxFilePath.Size = new System.Drawing.Size(486, 21);
            this.comboBoxFilePath.TabIndex = 0;
            this.toolTip1.SetToolTip(this.comboBoxFilePath, "Filename");
            this.comboBoxFilePath.SelectedIndexChanged += new System.EventHandler(this.comboBoxFilePath_SelectedIndexChanged);
            this.comboBoxFilePath.TextChanged += new System.EventHandler(this.comboBoxFilePath_TextChanged);
            this.comboBoxFilePath.Leave += new System.EventHandler(this.comboBoxFilePath_Leave);
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(7, 18);
            this.labelFileName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(55, 13);
            this.labelFileName.TabIndex = 1;
            this.labelFileName.Text = "File name:";
            this.labelFileName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // recentCloudPathControl1
            // 
            this.recentCloudPathControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.recentCloudPathControl1.FilePathString = "";
            this.recentCloudPathControl1.Location = new System.Drawing.Point(89, 10);
            this.recentCloudPathControl1.Margin = new System.Windows.Forms.Padding(0);
            this.recentCloudPathControl1.MinimumSize = new System.Drawing.Size(160, 23);
            this.recentCloudPathControl1.Name = "recentCloudPathControl1";
            this.recentCloudPathControl1.Size = new System.Drawing.Size(578, 23);
            this.recentCloudPathControl1.TabIndex = 39;
            this.toolTip1.SetToolTip(this.recentCloudPathControl1, "Recents");
            this.recentCloudPathControl1.UseRecentPath = false;
            // 
            // panelFileName
            // 
            this.panelFileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelFileName.Controls.Add(this.comboBoxFilePath);
            this.panelFileName.Controls.Add(this.enumComboBoxFilter);
            this.panelFileName.Controls.Add(this.labelFileName);
            this.panelFileName.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFileName.Location = new System.Drawing.Point(0, 487);
            this.panelFileName.MinimumSize = new System.Drawing.Size(600, 4);
            this.panelFileName.Name = "panelFileName";
            this.panelFileName.Size = new System.Drawing.Size(767, 47);
            this.panelFileName.TabIndex = 34;
            // 
            // enumComboBoxFilter
            // 
            this.enumComboBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.enumComboBoxFilter.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxFilter.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxFilter.FormattingEnabled = true;
            this.enumComboBoxFilter.Location = new System.Drawing.Point(581, 14);
            this.enumComboBoxFilter.Margin = new System.Windows.Forms.Padding(1);
            this.enumComboBoxFilter.MinimumSize = new System.Drawing.Size(150, 0);
            this.enumComboBoxFilter.Name = "enumComboBoxFilter";
            this.enumComboBoxFilter.Size = new System.Drawing.Size(150, 21);
            this.enumComboBoxFilter.TabIndex = 2;
            this.enumComboBoxFilter.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxFilter_SelectedIndexChanged);
            // 
            // panelRecent
            // 
            this.panelRecent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRecent.Controls.Add(this.recentCloudPathControl1);
            this.panelRecent.Controls.Add(this.labelRecent);
            this.panelRecent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRecent.Location = new System.Drawing.Point(0, 0);
            this.panelRecent.Name = "panelRecent";
            this.panelRecent.Size = new System.Drawing.Size(767, 41);
            this.panelRecent.TabIndex = 40;
            // 
            // FilePathBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelRecent);
            this.Controls.Add(this.panelFileName);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.MinimumSize = new System.Drawing.Size(340, 270);
            this.Name = "FilePathBrowserControl";
            this.Size = new System.Drawing.Size(767, 534);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.panelFileName.ResumeLayout(false);
            this.panelFileName.PerformLayout();
            this.panelRecent.ResumeLayout(false);
            this.panelRecent.PerformLayout();
            this.ResumeLayout(false);
        }

        

        #endregion

        private Panel panelLocal;
        private Panel panelCloud;
        private SplitContainer splitContainer;
        private FSFileProviderPickBucketControl fsFileProviderPickBucketControl1;
        private FSFileProviderPickFileControl fsFileProviderPickFileControl1;
        private ListView listViewLocal;
        private ColumnHeader columnPath;
        private ColumnHeader columnType;
        private ComboBox comboBoxFilePath;
        private Label labelFileName;
        private ToolTip toolTip1;
        private EnumComboBox enumComboBoxFilter;
        private Label labelRecent;
        private File_Browser.RecentCloudPathControl recentCloudPathControl1;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar toolbarLeft;
        private Panel panelFileName;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar toolbarRight;
        private Panel panelRecent;
    }
}
