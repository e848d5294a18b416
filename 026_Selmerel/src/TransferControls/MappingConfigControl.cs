/*
 * A user control for editing a mapping's general properties: its name, the source data model file
 * and database info, plus auto-map and clear-map actions. Edits are written into the shared Map,
 * and changes the owner must react to are reported through OnChanged via RaiseChanged.
 * RefreshControls pushes Map values into the controls while _Refresh is set, and the change
 * handlers check that flag so they neither echo values back into Map nor raise spurious changes.
 * MappingFieldsData is a small holder for one field's name, data type, write flag and optional
 * field map.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Bars;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public class MappingFieldsData
    {
        public string Name { get; set; }

        /// <summary>
        /// True whenever a field map has been assigned; a null FieldMap means the field is
        /// unmapped.
        /// </summary>
        public bool HasFieldMap =>
            FieldMap != null;

        public DataType DataType { get; set; }

        public DataModelFieldMap FieldMap { get; set; }

        public bool CanWrite { get; set; }
    }

    public class MappingConfigControl : MappingControlBase, IMapOwner
    {

        public event Action OnChanged;
        public MappingConfigControl()
        {
            // InitializeComponent has to run first, because the toolbar build and the event
            // subscriptions below use controls it creates.
            InitializeComponent();
            BuildToolBar();
            filePathSource.FilePathChanged += FilePathSource_FilePathChanged;
            dbInfoButtonSource.OnDBInfoUpdate += DbInfoButtonSource_OnDBInfoUpdate;
            dbInfoButtonDestination.OnDBInfoUpdate += DbInfoButtonDestination_OnDBInfoUpdate;
            textBoxName.TextChanged += TextBoxName_TextChanged;
        }

        private void BuildToolBar()
        {
            var ideManager = IdeManager.Instance;
            var toolbarBuilder = new DataModelMappingToolbarBuilder();
            // The control passes itself as the IMapOwner, so the built commands act on this
            // control's map; the toolbar is then added to the IDE's toolbar list.
            toolbarBuilder.BuildConfigToolBar(selmerelToolbar, this);
            ideManager.ToolBars.Add(selmerelToolbar);
        }

        public void RaiseChanged()
        {
            OnChanged?.Invoke();
        }
        
        public void RefreshMappingControls()
        {
            RefreshControls();
        }


        private void TextBoxName_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refresh)
                return;

            // A rename is written straight to Map.Name without raising OnChanged, so the parent's
            // pending flags are not set by name edits.
            Map.Name = textBoxName.Text;
        }

        private void DbInfoButtonSource_OnDBInfoUpdate()
        {
        }

        private void DbInfoButtonDestination_OnDBInfoUpdate()
        {
        }

        private void FilePathSource_FilePathChanged(object sender, System.EventArgs e)
        {
            if (_Refresh)
                return;
            RaiseChanged();
        }

        protected override void RefreshControls()
        {
            // The flag brackets the assignment because setting Text fires TextChanged, which would
            // otherwise write the same name back into Map.
            _Refresh = true;
            textBoxName.Text = Map.Name;
            _Refresh = false;
        }

		private void buttonAutoMap_Click(object sender, System.EventArgs e)
        {
            try
            {
                Map.AutoMapDataModel();

            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);

            }
            finally
            {
                // This runs in finally so the view is rebuilt from whatever state AutoMapDataModel
                // left, even after a failure; because the exception is caught, RaiseChanged still
                // runs afterwards.
                Init();
                RefreshControls();
            }
            RaiseChanged();
        }

        private void buttonClearMap_Click(object sender, System.EventArgs e)
        {
            // There is no try block here: if clearing throws, Init, the refresh and RaiseChanged
            // are all skipped.
            Map.ClearDataModelMaps();
            Init();
            RefreshControls();
            RaiseChanged();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelSourceModel.Text = Localizable.Controls.labelSourceDataModel;
        }

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            navigationBarPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
            panel1 = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            navigationBarPanel2 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            panel5 = new System.Windows.Forms.Panel();
            dbInfoButtonDestination = new DBInfoButtonLabelControl();
            labelSourceModel = new System.Windows.Forms.Label();
            dbInfoButtonSource = new DBInfoButtonLabelControl();
            label1 = new System.Windows.Forms.Label();
            filePathSource = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            label6 = new System.Windows.Forms.Label();
            navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            panelFieldMapControl = new System.Windows.Forms.Panel();
            textBoxName = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            selmerelToolbar = new Selmerel.IDE.SelmerelToolbar();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel).BeginInit();
            navigationBarPanel.SuspendLayout();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel2).BeginInit();
            navigationBarPanel2.SuspendLayout();
            panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).BeginInit();
            navigationBarPanel1.SuspendLayout();
            panelFieldMapControl.SuspendLayout();
            SuspendLayout();
            // 
            // navigationBarPanel
            // 
            navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanel.Controls.Add(panel1);
            navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            navigationBarPanel.Margin = new System.Windows.Forms.Padding(0);
            navigationBarPanel.Name = "navigationBarPanel";
            navigationBarPanel.Size = new System.Drawing.Size(687, 485);
            navigationBarPanel.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2003;
            navigationBarPanel.TabIndex = 4;
            navigationBarPanel.Text = "Map";
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.SystemColors.Window;
            panel1.Controls.Add(panel2);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(1, 26);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(685, 458);
            panel1.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.SystemColors.Window;
            panel2.Controls.Add(navigationBarPanel2);
            panel2.Controls.Add(navigationBarPanel1);
            panel2.Controls.Add(selmerelToolbar);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(685, 458);
            panel2.TabIndex = 30;
            // 
            // navigationBarPanel2
            // 
            navigationBarPanel2.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanel2.Controls.Add(panel5);
            navigationBarPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            navigationBarPanel2.Location = new System.Drawing.Point(0, 78);
            navigationBarPanel2.Name = "navigationBarPanel2";
            navigationBarPanel2.Size = new System.Drawing.Size(685, 140);
            navigationBarPanel2.Style = (QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle)2;
            navigationBarPanel2.TabIndex = 31;
            navigationBarPanel2.Text = "Settings";
            // 
            // panel5
            // 
            panel5.BackColor = System.Drawing.SystemColors.Window;
            panel5.Controls.Add(dbInfoButtonDestination);
            panel5.Controls.Add(labelSourceModel);
            panel5.Controls.Add(dbInfoButtonSource);
            panel5.Controls.Add(label1);
            panel5.Controls.Add(filePathSource);
            panel5.Controls.Add(label6);
            panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            panel5.Location = new System.Drawing.Point(0, 18);
            panel5.Name = "panel5";
            panel5.Size = new System.Drawing.Size(685, 122);
            panel5.TabIndex = 7;
            // 
            // dbInfoButtonDestination
            // 
            dbInfoButtonDestination.AllowSkinning = true;
            dbInfoButtonDestination.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dbInfoButtonDestination.BackColor = System.Drawing.SystemColors.Window;
            dbInfoButtonDestination.DbInfo = null;
            dbInfoButtonDestination.Location = new System.Drawing.Point(117, 87);
            dbInfoButtonDestination.Name = "dbInfoButtonDestination";
            dbInfoButtonDestination.Size = new System.Drawing.Size(548, 23);
            dbInfoButtonDestination.TabIndex = 23;
            // 
            // labelSourceModel
            // 
            labelSourceModel.AutoSize = true;
            labelSourceModel.BackColor = System.Drawing.SystemColors.Window;
            labelSourceModel.Location = new System.Drawing.Point(12, 11);
            labelSourceModel.Name = "labelSourceModel";
            labelSourceModel.Size = new System.Drawing.Size(102, 13);
            labelSourceModel.TabIndex = 1;
            labelSourceModel.Text = "Source Data Model:";
            // 
            // dbInfoButtonSource
            // 
            dbInfoButtonSource.AllowSkinning = true;
            dbInfoButtonSource.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dbInfoButtonSource.BackColor = System.Drawing.SystemColors.Window;
            dbInfoButtonSource.DbInfo = null;
            dbInfoButtonSource.Location = new System.Drawing.Point(117, 53);
            dbInfoButtonSource.Name = "dbInfoButtonSource";
            dbInfoButtonSource.Size = new System.Drawing.Size(548, 23);
            dbInfoButtonSource.TabIndex = 22;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(12, 91);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(102, 13);
            label1.TabIndex = 21;
            label1.Text = "Destination DB Info:";
            // 
            // filePathSource
            // 
            filePathSource.AllowSkinning = true;
            filePathSource.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            filePathSource.BackColor = System.Drawing.SystemColors.Window;
            filePathSource.FileTypes = Selmerel.Core.FileTypes.Xml;
            filePathSource.FileUsage = Selmerel.Core.FileUsage.Read;
            filePathSource.IsDirectory = false;
            filePathSource.Location = new System.Drawing.Point(117, 8);
            filePathSource.Name = "filePathSource";
            filePathSource.Size = new System.Drawing.Size(548, 42);
            filePathSource.TabIndex = 2;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.BackColor = System.Drawing.SystemColors.Window;
            label6.Location = new System.Drawing.Point(12, 59);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(83, 13);
            label6.TabIndex = 20;
            label6.Text = "Source DB Info:";
            // 
            // navigationBarPanel1
            // 
            navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanel1.Controls.Add(panelFieldMapControl);
            navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            navigationBarPanel1.Location = new System.Drawing.Point(0, 23);
            navigationBarPanel1.Name = "navigationBarPanel1";
            navigationBarPanel1.Renderer = new Selmerel.IDE.ColorSchemeFactory().GetColorMode();
            navigationBarPanel1.Size = new System.Drawing.Size(685, 55);
            navigationBarPanel1.TabIndex = 30;
            navigationBarPanel1.Text = "Info";
            // 
            // panelFieldMapControl
            // 
            panelFieldMapControl.BackColor = System.Drawing.SystemColors.Window;
            panelFieldMapControl.Controls.Add(textBoxName);
            panelFieldMapControl.Controls.Add(label7);
            panelFieldMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            panelFieldMapControl.Location = new System.Drawing.Point(1, 1);
            panelFieldMapControl.Name = "panelFieldMapControl";
            panelFieldMapControl.Size = new System.Drawing.Size(683, 53);
            panelFieldMapControl.TabIndex = 7;
            // 
            // textBoxName
            // 
            textBoxName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            textBoxName.BackColor = System.Drawing.SystemColors.Window;
            textBoxName.Location = new System.Drawing.Point(57, 16);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new System.Drawing.Size(607, 20);
            textBoxName.TabIndex = 6;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.BackColor = System.Drawing.SystemColors.Window;
            label7.Location = new System.Drawing.Point(13, 19);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(38, 13);
            label7.TabIndex = 5;
            label7.Text = "Name:";
            // 
            // selmerelToolbar
            // 
            selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
            selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            selmerelToolbar.Location = new System.Drawing.Point(0, 0);
            selmerelToolbar.Name = "selmerelToolbar";
            selmerelToolbar.Size = new System.Drawing.Size(685, 23);
            selmerelToolbar.TabIndex = 33;
            selmerelToolbar.Text = "selmerelToolbar1";
            // 
            // MappingConfigControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(navigationBarPanel);
            Name = "MappingConfigControl";
            Size = new System.Drawing.Size(687, 485);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel).EndInit();
            navigationBarPanel.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel2).EndInit();
            navigationBarPanel2.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).EndInit();
            navigationBarPanel1.ResumeLayout(false);
            panelFieldMapControl.ResumeLayout(false);
            panelFieldMapControl.PerformLayout();
            ResumeLayout(false);

        }
		#endregion

        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel;
        private System.Windows.Forms.Panel panel1;
        private DBInfoButtonLabelControl dbInfoButtonDestination;
        private DBInfoButtonLabelControl dbInfoButtonSource;
        private System.Windows.Forms.Label labelSourceModel;
        private System.Windows.Forms.Label label6;
        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel1;
        private System.Windows.Forms.Panel panelFieldMapControl;
        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel2;
        private System.Windows.Forms.Panel panel5;
        private Selmerel.WindowsControls.FilePathTextBoxAndButtonControl filePathSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label label7;
        private Selmerel.IDE.SelmerelToolbar selmerelToolbar;
        private System.Windows.Forms.Panel panel2;
    }
}
