/*
 * Edits a list of TransactionMap objects, held as the control's CurrentInstance, through a
 * read-only grid of maps above a detail control and toolbar. Selecting a grid row sets CurrentMap,
 * which hands that map to the detail control. When the detail control reports a change, only the
 * row tagged with the current map has its text rebuilt. The toolbar built by EdiMenuBuilder calls
 * AddMap, CanRemove and RemoveMap, and full grid rebuilds raise a flag so their row clearing and
 * adding is not taken as a user selection.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using System.Drawing;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class TransactionMapEditor : BaseControl
    {
        public TransactionMapEditor()
        {
            InitializeComponent();

            this.selmerelDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.selmerelDataGridView1.MultiSelect = false;
            this.selmerelDataGridView1.SelectionChanged += selmerelDataGridView1_SelectionChanged;

            this.BuildToolbar();

            // The detail control starts empty and only receives a map once a row is selected or
            // AddMap runs.
            TransactionMapControl.CurrentInstance = null;
            // Edits made in the detail control come back through this event, so the matching grid
            // row stays in step without a full rebuild.
            TransactionMapControl.ItemModified += TransactionMapControl_ItemModified;
        }

        void TransactionMapControl_ItemModified(object sender, EventArgs e)
        {
            this.RefreshCurrentRow();
        }

        /// <summary>
        /// Matches rows by reference, comparing each Tag to CurrentMap as objects. When CurrentMap
        /// is null or has no row, no cell changes.
        /// </summary>
        void RefreshCurrentRow()
        {
            foreach (DataGridViewRow r in this.selmerelDataGridView1.Rows)
            {
                if (r.Tag != null)
                {
                    if (r.Tag == this.CurrentMap)
                    {
                        TransactionMap map = this.CurrentMap;
                        // A map flagged UseExternalTransaction shows fixed text in place of its
                        // local version and display name.
                        var internalString = (map.UseExternalTransaction) ? "Use External Transaction" :
                            map.LocalTxnVersion + " - " + new EdiItemInfo { Name = map.LocalTxnId, RepositoryType = map.LocalEdiRepositoryType, Description = map.LocalTxnDescription }.DisplayName;
                        var externalString = map.ExtTxnVersion + " - " + new EdiItemInfo { Name = map.ExtTxnId, RepositoryType = EdiRepositoryType.None, Description = map.ExtTxnDescription }.DisplayName;

                        r.Cells[ColumnInternal.Index].Value = internalString;
                        r.Cells[ColumnExternal.Index].Value = externalString;

                        return;
                    }
                }
            }
        }

        private void BuildToolbar()
        {
            EdiMenuBuilder mb = new EdiMenuBuilder();
            mb.BuildTransactionMapToolbar(this.selmerelToolbar, this);
        }

        void selmerelDataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // Selection changes raised while RefreshGrid clears and refills rows are ignored, and
            // so is an empty selection, so CurrentMap keeps its value.
            if (this._ModifiedByRefresh || this.selmerelDataGridView1.SelectedRows.Count == 0)
                return;

            var r = this.selmerelDataGridView1.SelectedRows[0];
            this.CurrentMap = r.Tag as TransactionMap;
        }

        private TransactionMap _CurrentMap;
        private bool _ModifiedByRefresh = false;

        TransactionMap CurrentMap
        {
            get { return this._CurrentMap; }
            set
            {
                this._CurrentMap = value;
                this.ShowMap();
            }
        }

        /// <summary>
        /// Needs Partner to be set, since both default versions come from its dialect setting;
        /// "4010" is used when that version is null or empty.
        /// </summary>
        internal void AddMap()
        {
            this.CurrentMap = new TransactionMap
            {
                ExtTxnVersion = !String.IsNullOrEmpty(Partner.DialectSetting.Version) ? Partner.DialectSetting.Version : "4010",
                LocalTxnVersion = !String.IsNullOrEmpty(Partner.DialectSetting.Version) ? Partner.DialectSetting.Version : "4010",
                UseExternalTransaction = false
            };

            this.TransactionMaps.Add(this.CurrentMap);
            this.RefreshGrid(false);
            // Every map gets a row, because string concatenation never yields null and the null
            // check in RefreshGrid always passes, so the last row holds the new map. Selecting it
            // raises SelectionChanged, which sets CurrentMap to that same map and shows it.
            this.selmerelDataGridView1.Rows[this.TransactionMaps.Count - 1].Selected = true;
        }

        internal bool CanRemove()
        {
            return this.CurrentMap != null;
        }

        /// <summary>
        /// Whether or not the user confirms, the current map is cleared and the grid is rebuilt,
        /// which reselects row 0 if any maps remain.
        /// </summary>
        internal void RemoveMap()
        {
            if (InfoBox.ShowYesNo(Messages.Areyousurethatyouwanttoremovethismap.Text) == DialogResult.Yes)
            {
                this.TransactionMaps.Remove(this.CurrentMap);
            }

            this.CurrentMap = null;
            this.RefreshView();
        }

        void ShowMap()
        {
            this.TransactionMapControl.CurrentInstance = this.CurrentMap;
        }

        List<TransactionMap> TransactionMaps
        {
            get { return this.CurrentInstance as List<TransactionMap>; }
        }

        protected override void RefreshView()
        {
            this.RefreshGrid();
        }

        void RefreshGrid(bool setSelection = true)
        { 
            // The flag is set before Rows.Clear, which can raise SelectionChanged. It is cleared
            // before the reselection below so that the reselection is handled.
            this._ModifiedByRefresh = true;

            this.selmerelDataGridView1.Rows.Clear();

            foreach (TransactionMap m in this.TransactionMaps)
            {
                string internalString = (m.UseExternalTransaction) ? "Use External Transaction" :
                    m.LocalTxnVersion + " - " + new EdiItemInfo { ID = m.LocalTxnId, RepositoryType = m.LocalEdiRepositoryType, Description = m.LocalTxnDescription }.DisplayName;
                string externalString = m.ExtTxnVersion + " - " + new EdiItemInfo { ID = m.ExtTxnId, RepositoryType = EdiRepositoryType.None, Description = m.ExtTxnDescription }.DisplayName;

                if (internalString != null && externalString != null)
                {
                    // Cells follow the column order, external first. The map is kept in the row's
                    // Tag for selection handling and for RefreshCurrentRow.
                    int i = this.selmerelDataGridView1.Rows.Add(new object[] { externalString, internalString });
                    this.selmerelDataGridView1.Rows[i].Tag = m;
                }
            }

            this._ModifiedByRefresh = false;
            
            if (setSelection && this.selmerelDataGridView1.Rows.Count > 0)
            {
                // Clearing the selection and then setting it makes the grid treat row 0 as a fresh
                // selection, so SelectionChanged sets CurrentMap from it.
                this.selmerelDataGridView1.Rows[0].Selected = false;
                this.selmerelDataGridView1.Rows[0].Selected = true;
            }
        }

        private EdiPartner _Partner;
        public EdiPartner Partner
        {
            get { return this._Partner; }
            set
            {
                this._Partner = value;

                // A null partner is stored but not passed on, so the detail control keeps whatever
                // partner it had before.
                if (this._Partner != null)
                {
                    this.TransactionMapControl.Partner = value;
                }
            }
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.selmerelDataGridView1 = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.ColumnExternal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnInternal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selmerelToolbar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.TransactionMapControl = new TransactionMapControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.selmerelDataGridView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.TransactionMapControl);
            this.splitContainer1.Panel2.Controls.Add(this.selmerelToolbar);
            this.splitContainer1.Size = new System.Drawing.Size(816, 686);
            this.splitContainer1.SplitterDistance = 272;
            this.splitContainer1.TabIndex = 0;
            // 
            // selmerelDataGridView1
            // 
            this.selmerelDataGridView1.AllowUserToAddRows = false;
            this.selmerelDataGridView1.AllowUserToDeleteRows = false;
            this.selmerelDataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.selmerelDataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.selmerelDataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.selmerelDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.selmerelDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.selmerelDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnExternal,
            this.ColumnInternal});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.selmerelDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            this.selmerelDataGridView1.DisplayDeleteCommand = true;
            this.selmerelDataGridView1.DisplayNullValues = false;
            this.selmerelDataGridView1.DisplayRowNumbers = false;
            this.selmerelDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selmerelDataGridView1.GridColor = System.Drawing.Color.LightGray;
            this.selmerelDataGridView1.Location = new System.Drawing.Point(0, 0);
            this.selmerelDataGridView1.MRUTag = null;
            this.selmerelDataGridView1.Name = "selmerelDataGridView1";
            this.selmerelDataGridView1.ReadOnly = true;
            this.selmerelDataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.selmerelDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.selmerelDataGridView1.RowHeadersWidth = 38;
            this.selmerelDataGridView1.ShowCellToolTips = false;
            this.selmerelDataGridView1.Size = new System.Drawing.Size(816, 272);
            this.selmerelDataGridView1.TabIndex = 0;
            // 
            // ColumnExternal
            // 
            this.ColumnExternal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnExternal.HeaderText = "External Transaction";
            this.ColumnExternal.Name = "ColumnExternal";
            this.ColumnExternal.ReadOnly = true;
            // 
            // ColumnInternal
            // 
            this.ColumnInternal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnInternal.HeaderText = "Mapped Local Transaction";
            this.ColumnInternal.Name = "ColumnInternal";
            this.ColumnInternal.ReadOnly = true;
            // 
            // selmerelToolbar
            // 
            this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar.Location = new System.Drawing.Point(0, 0);
            this.selmerelToolbar.Name = "selmerelToolbar";
            this.selmerelToolbar.Size = new System.Drawing.Size(816, 23);
            this.selmerelToolbar.TabIndex = 0;
            this.selmerelToolbar.Text = "selmerelToolbar1";
            // 
            // TransactionMapControl
            // 
            this.TransactionMapControl.BackColor = System.Drawing.SystemColors.Window;
            this.TransactionMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TransactionMapControl.Location = new System.Drawing.Point(0, 23);
            this.TransactionMapControl.Name = "TransactionMapControl";
            this.TransactionMapControl.Size = new System.Drawing.Size(816, 387);
            this.TransactionMapControl.TabIndex = 1;
            // 
            // TransactionMapEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.splitContainer1);
            this.Name = "TransactionMapEditor";
            this.Size = new System.Drawing.Size(816, 686);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        private SplitContainer splitContainer1;
        private SelmerelDataGridView selmerelDataGridView1;
        private DataGridViewTextBoxColumn ColumnExternal;
        private DataGridViewTextBoxColumn ColumnInternal;
        private TransactionMapControl TransactionMapControl;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar;

        /// <summary>
        /// Replaces the designer's fixed header and toolbar texts with localized ones, after the
        /// base class has localized its own.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.ColumnExternal.HeaderText = global::Selmerel.Localization.Localizable.Controls.TransactionMapEditor_ColumnExternal_HeaderText;
            this.ColumnInternal.HeaderText = global::Selmerel.Localization.Localizable.Controls.TransactionMapEditor_ColumnInternal_HeaderText;
            this.selmerelToolbar.Text = global::Selmerel.Localization.Localizable.Controls.TransactionMapEditor_selmerelToolbar_Text;
        }
    }
}
