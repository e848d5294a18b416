/*
 * Wizard page that edits the custom header names of a REST item in a one-column grid.
 * OnActionChanged fills the grid from the item's HeaderNames. Moving next or back writes the grid
 * back to the item. For OpenApi items, the names are also passed to UpdateHeaders.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

#endregion


namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage", Title = "Headers",
        Tooltip = "Custom Headers Properties")]
    public class WizardPageSourceWebServiceHeaderInput : WizardPageBase
    {
        #region Constructors

        public WizardPageSourceWebServiceHeaderInput()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// RefreshLayout and RefreshGrid both expect ItemData to be a DataflowItemDataRestBase,
        /// because they use this value without checking it.
        /// </summary>
        private DataflowItemDataRestBase CurrentInstance => ItemData as DataflowItemDataRestBase;

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                // The grid is written into the item before the move goes ahead. Once the base
                // allows the move, the result is always true.
                RefreshLayout();
                return true;
            }
        }

        private void RefreshLayout()
        {
            var headerStrings = new List<string>();
            // Rows whose first cell is null or empty are skipped. For example, rows Accept, blank
            // and X-Id give HeaderNames [Accept, X-Id].
            foreach (DataGridViewRow row in selmerelDataGridView1.Rows)
            {
                var headerName = (string)row.Cells[0].Value;
                if (!string.IsNullOrEmpty(headerName))
                    headerStrings.Add(headerName);
            }

            CurrentInstance.HeaderNames = headerStrings.ToArray();

            if (ItemData is DataflowItemDataRestOpenApi restOpenApiData)
            {
                // OpenApi items receive the same filtered list, in the same order as the rows.
                restOpenApiData.UpdateHeaders(headerStrings);
            }
        }

        public override bool CanMoveBack
        {
            get
            {
                if (!base.CanMoveBack)
                    return false;

                RefreshLayout();
                return true;
            }
        }

        protected override void OnActionChanged()
        {
            RefreshGrid();
        }

        public void RefreshGrid()
        {
            // The grid is cleared first so a repeated action change does not add duplicate rows.
            // If HeaderNames is null, the grid is left empty.
            selmerelDataGridView1.Rows.Clear();

            if (CurrentInstance.HeaderNames == null) return;
            foreach (string headerName in CurrentInstance.HeaderNames)
                selmerelDataGridView1.Rows.Add(headerName);
        }

        #endregion

        private SelmerelDataGridView selmerelDataGridView1;
        private DataGridViewTextBoxColumn HeaderName;

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            selmerelDataGridView1 = new SelmerelDataGridView();
            HeaderName = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)selmerelDataGridView1).BeginInit();
            SuspendLayout();
            // 
            // selmerelDataGridView1
            // 
            selmerelDataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.BackColor = Color.WhiteSmoke;
            selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            selmerelDataGridView1.BackgroundColor = SystemColors.Window;
            selmerelDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            selmerelDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            selmerelDataGridView1.Columns.AddRange(new DataGridViewColumn[] { HeaderName });
            selmerelDataGridView1.DisplayDeleteCommand = true;
            selmerelDataGridView1.DisplayNullValues = false;
            selmerelDataGridView1.DisplayRowNumbers = false;
            selmerelDataGridView1.Dock = DockStyle.Fill;
            selmerelDataGridView1.GridColor = Color.LightGray;
            selmerelDataGridView1.Location = new Point(0, 0);
            selmerelDataGridView1.MRUTag = null;
            selmerelDataGridView1.Name = "selmerelDataGridView1";
            selmerelDataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            selmerelDataGridView1.RowHeadersWidth = 38;
            selmerelDataGridView1.ShowCellToolTips = false;
            selmerelDataGridView1.Size = new Size(529, 302);
            selmerelDataGridView1.TabIndex = 0;
            // 
            // HeaderName
            // 
            HeaderName.HeaderText = Localization.Localizable.Strings.HeaderName;
            HeaderName.Name = "HeaderName";
            // 
            // WizardPageSourceWebServiceHeaderInput
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(selmerelDataGridView1);
            Name = "WizardPageSourceWebServiceHeaderInput";
            ((ISupportInitialize)selmerelDataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
