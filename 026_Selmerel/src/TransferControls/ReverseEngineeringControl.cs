/*
 * Windows Forms user control for choosing a database connection and the tables to reverse-engineer
 * from it. The connection button opens a connection dialog and stores the chosen DatabaseInfo
 * through the DbInfo setter. That setter updates the detail text and hands both the connection and
 * the model's existing table sources to the multi-select grid. SelectedTables and IsEnterPressed
 * read straight through to that grid. Model must be set before DbInfo is assigned or the button is
 * clicked, because both paths dereference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class ReverseEngineeringControl : BaseUserControl
    {
        #region Instance Members
        #region Public Properties

        public TableInfoList SelectedTables => multiSelectGrid.SelectedTables;

        public bool SelectAllByDefault { set; get; }

        public DataModelDocumentBase Model { set; get; }

        #endregion
        
        public bool IsEnterPressed => multiSelectGrid.IsEnterPressed;

        public ReverseEngineeringControl()
        {
            InitializeComponent();
            // An empty string makes SetConnectionText show the localized placeholder in place of
            // the designer text.
            SetConnectionText(string.Empty);
        }

        /// <summary>
        /// Copies the sequence into a new TableInfoList in enumeration order; an empty sequence
        /// gives an empty list.
        /// </summary>
        public TableInfoList MakeTableinfoList(IEnumerable<TableInfo> tables)
        {
            TableInfoList tableInfoList = new TableInfoList();
            foreach (var table in tables)
            {
                tableInfoList.Add(table);
            }
            return tableInfoList;
        }

        private DatabaseInfo _dbInfo;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            get => _dbInfo;
            set
            {
                // Assignments in the designer or with null are ignored, so assigning null keeps
                // the previous connection and does not clear it.
                if (DesignMode)
                    return;

                if (value == null)
                    return;

                _dbInfo = value;

                SetConnectionText(value.GetDetail(true));

                // Preselects the tables the model already has sources for, then gives the grid the
                // new connection.
                multiSelectGrid.SelectedTables = MakeTableinfoList(Model.ExistingTableSources);
                multiSelectGrid.DbInfo = DbInfo;
            }
        }
        #endregion

        #region Event Invokers

        private void bitmapButtonDBCOnnect_Click(object sender, EventArgs e)
        {
            var data = Common.GetReverseEngineeringSupportedProviders();

            var cc = new FormConnectionColl()
            {
                SharedConnectionName = DbInfo?.SharedConnectionName,
                DataProviderTypeFilter = data,
                AskForDatabaseName = true,
                DesignerContext = Model.GetDesignerContext(),
                ShowSharedConnections = true,
                UseTransaction = true
            };

            cc.LoadDataSourcesFromRepository();

            if (DbInfo != null)
            {
                // With no named data source, the dialog starts from an instance built from DbInfo;
                // otherwise it selects the named source by name.
                if (string.IsNullOrEmpty(DbInfo.DataSource))
                {
                    cc.CurrentInstance = new DataSource(DbInfo);
                }
                else
                {
                    try
                    {
                        cc.DataSourceName = DbInfo.DataSource;
                    }
                    catch (CPException)
                    {
                        // If the named source cannot be selected, the name is cleared and the
                        // dialog falls back to an instance built from the current connection
                        // details.
                        DbInfo.DataSource = string.Empty;
                        cc.CurrentInstance = new DataSource(DbInfo);
                    }
                }
            }
            else
            {
                // With no connection yet, the dialog starts from a blank DatabaseInfo.
                cc.CurrentInstance = new DataSource(new DatabaseInfo());
            }

            cc.ShowSchema = false;
            cc.StartPosition = FormStartPosition.CenterParent;
            cc.MruTag = DefaultManager.ConnectionMru;

            var result = cc.ShowDialog();

            // Any result other than OK leaves the current connection unchanged.
            if (result != DialogResult.OK)
                return;

            // Assigning the property runs the setter, which refreshes the grid's selection and
            // connection.
            DbInfo = cc.CurrentInstance.DatabaseInfo;

            SetConnectionText(DbInfo.GetDetail(true));
        }

        #endregion

        //Method used to localize the properties of a component using the Localized string.
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxDBConnection.Text = Localization.Localizable.Strings.DatabaseConnection;
        }

        private void SetConnectionText(string text)
        {
            var isEmpty = string.IsNullOrEmpty(text);

            // Null or empty text shows the localized placeholder in gray; any other text is shown
            // in black.
            richTextBoxDetail.Text = isEmpty ? Localization.Localizable.Controls.NoConnectionSpecified : text;
            richTextBoxDetail.ForeColor = isEmpty ? Color.Gray : Color.Black;
        }

        #region Desginer Generated Code

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is docked Fill and the connection group box is docked Top, so the grid takes
        /// the space below the group box.
        /// </summary>
        private void InitializeComponent()
        {
            multiSelectGrid = new Selmerel.WindowsControls.MultiSelectGrid();
            groupBoxDBConnection = new System.Windows.Forms.GroupBox();
            bitmapButtonDBCOnnect = new Selmerel.WindowsControls.BitmapButton();
            richTextBoxDetail = new System.Windows.Forms.RichTextBox();
            groupBoxDBConnection.SuspendLayout();
            SuspendLayout();
            //
            // multiSelectGrid
            //
            multiSelectGrid.AllowSkinning = true;
            multiSelectGrid.ApplyControlFormatting = false;
            multiSelectGrid.AutoScroll = true;
            multiSelectGrid.BackColor = System.Drawing.SystemColors.Window;
            multiSelectGrid.CurrentViewName = null;
            multiSelectGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            multiSelectGrid.Location = new System.Drawing.Point(0, 45);
            multiSelectGrid.Margin = new System.Windows.Forms.Padding(4);
            multiSelectGrid.Name = "multiSelectGrid";
            multiSelectGrid.Size = new System.Drawing.Size(500, 488);
            multiSelectGrid.TabIndex = 5;
            //
            // groupBoxDBConnection
            //
            groupBoxDBConnection.BackColor = System.Drawing.SystemColors.Window;
            groupBoxDBConnection.Controls.Add(bitmapButtonDBCOnnect);
            groupBoxDBConnection.Controls.Add(richTextBoxDetail);
            groupBoxDBConnection.Dock = System.Windows.Forms.DockStyle.Top;
            groupBoxDBConnection.Location = new System.Drawing.Point(0, 0);
            groupBoxDBConnection.Name = "groupBoxDBConnection";
            groupBoxDBConnection.Size = new System.Drawing.Size(500, 45);
            groupBoxDBConnection.TabIndex = 6;
            groupBoxDBConnection.TabStop = false;
            groupBoxDBConnection.Text = "Database Connection";
            //
            // bitmapButtonDBCOnnect
            //
            bitmapButtonDBCOnnect.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            bitmapButtonDBCOnnect.BackColor = System.Drawing.SystemColors.Window;
            bitmapButtonDBCOnnect.DisabledImage = null;
            bitmapButtonDBCOnnect.Image = null;
            bitmapButtonDBCOnnect.Location = new System.Drawing.Point(461, 11);
            bitmapButtonDBCOnnect.Name = "bitmapButtonDBCOnnect";
            bitmapButtonDBCOnnect.Size = new System.Drawing.Size(33, 23);
            bitmapButtonDBCOnnect.TabIndex = 3;
            bitmapButtonDBCOnnect.Text = "...";
            bitmapButtonDBCOnnect.UseVisualStyleBackColor = false;
            bitmapButtonDBCOnnect.Click += new System.EventHandler(bitmapButtonDBCOnnect_Click);
            //
            // richTextBoxDetail
            //
            richTextBoxDetail.AutoWordSelection = true;
            richTextBoxDetail.BackColor = System.Drawing.SystemColors.Window;
            richTextBoxDetail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            richTextBoxDetail.Location = new System.Drawing.Point(9, 16);
            richTextBoxDetail.Multiline = false;
            richTextBoxDetail.Name = "richTextBoxDetail";
            richTextBoxDetail.ReadOnly = true;
            richTextBoxDetail.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            richTextBoxDetail.Size = new System.Drawing.Size(449, 18);
            richTextBoxDetail.TabIndex = 5;
            richTextBoxDetail.TabStop = false;
            richTextBoxDetail.Text = "No connection specified.";
            richTextBoxDetail.WordWrap = false;
            //
            // ReverseEngineeringControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(multiSelectGrid);
            Controls.Add(groupBoxDBConnection);
            Name = "ReverseEngineeringControl";
            Size = new System.Drawing.Size(500, 533);
            groupBoxDBConnection.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        private MultiSelectGrid multiSelectGrid;
        private GroupBox groupBoxDBConnection;
        private WindowsControls.BitmapButton bitmapButtonDBCOnnect;
        private RichTextBox richTextBoxDetail;
    }
}
