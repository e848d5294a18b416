#region Using directives

using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

#endregion

namespace Selmerel.TransferControls
{
    public partial class QueryFilterListGrid:
        SelmerelDataGridView
    {
        #region Event Handling

        protected void LocalizeStrings()
        {
        }

        /// <summary>
        /// 		Clean up any resources being used.
        /// 		</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private IContainer components;

        /// <summary>
        /// 		Required method for Designer support - do not modify
        ///     the contents of this method with the Code Editor.
        /// 		</summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.Path = new DataGridViewTextBoxColumn();
            this.Criteria = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // Path
            // 
            this.Path.HeaderText = "Path";
            this.Path.Name = "Path";
            this.Path.ReadOnly = true;
            this.Path.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Criteria
            // 
            this.Criteria.HeaderText = "Criteria";
            this.Criteria.Name = "Criteria";
            this.Criteria.ReadOnly = true;
            this.Criteria.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // QueryFilterListGrid
            // 
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.Columns.AddRange(new DataGridViewColumn[] {
            this.Path,
            this.Criteria});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = Color.White;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.DefaultCellStyle = dataGridViewCellStyle2;
            this.ReadOnly = true;
            this.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.Size = new System.Drawing.Size(695, 226);
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private DataGridViewTextBoxColumn Path;
        private DataGridViewTextBoxColumn Criteria;

        #endregion
    }
}
