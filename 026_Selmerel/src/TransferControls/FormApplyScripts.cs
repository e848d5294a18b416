/*
 * Shows a confirmation dialog that lists pending schema operations in a read-only grid and lets
 * the user execute them with OK or write them to a SQL file with the custom button. Callers supply
 * Document, which fills the connection label, and Logs, which binds the rows. SelectedActionNames
 * and ScriptType are also supplied and used only when saving. The save path reads _document, so
 * Document must be set before the custom button is clicked. Pressing Enter in the grid acts as OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormApplyScripts : OKCancelDialogForm
    {
        private IContainer components;
        private Panel panelBottomBody;
        private Panel panelTop;
        private SelmerelDataGridView gridLogs;
        private Label lblConnection;
        private Label lblConfirm;
        private PictureBox pictureBox1;

        public FormApplyScripts()
        {
            InitializeComponent();
            ShowCustomButton = true;
            CustomButtonImage = "SaveAll16.Image";
            CustomButtonText = Localizable.Strings.SaveScripts;
            CustomButtonWidth = 95;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // The title depends on IsAllEntitiesSelected, so that flag must be set before this
            // runs to take effect.
            Text = IsAllEntitiesSelected ? Localizable.Strings.ApplyScriptsAll : Localizable.Strings.ApplyScriptsSelected;
            lblConfirm.Text = Localizable.Strings.SureApplyChanges;
            OKButtonText = Localizable.Strings.Execute;
        }

        public List<ScriptLog> Logs
        {
            // Write-only. Each assignment appends to the same bindingSource, so assigning twice
            // adds the new rows after the old ones instead of replacing them.
            set => BindGrid(value);
        }

        public ScriptType ScriptType { get; set; }

        public bool IsAllEntitiesSelected { get; set; }

        private DataModelDocument _document;
        public DataModelDocument Document
        {
            set
            {
                _document = value;
                lblConnection.Text = _document.DbInfo.GetDetail(true);
            }
        }

        public string[] SelectedActionNames { get ; set ; }

        /// <summary>
        /// Gives the two underscore members spaced display text, such as DROP_CREATE shown as "DROP
        /// CREATE". Any other member shows its enum name unchanged.
        /// </summary>
        private string GetOperation(DDLOperation operation)
        {
            switch (operation)
            {
                case DDLOperation.DROP_CREATE:
                    return "DROP CREATE";
                case DDLOperation.CREATE_IF:
                    return "CREATE IF";
                default:
                    return operation.ToString();
            }
        }

        private readonly BindingSource bindingSource = new BindingSource();
        private void BindGrid(List<ScriptLog> logs)
        {
            try
            {
                foreach (var log in logs)
                {
                    bindingSource.Add(new LogGridRow
                    {
                        Operation = GetOperation(log.Operation),
                        ObjectName = log.Name,
                        Type = log.Type.ToString()
                    });
                }

                gridLogs.DataSource = bindingSource;
                gridLogs.AutoGenerateColumns = true;

                // These string keys must match the LogGridRow property names. A mismatch makes the
                // lookup return null, and the resulting exception is shown by the catch below.
                gridLogs.Columns["Operation"].Width = 90;
                gridLogs.Columns["Operation"].Frozen = false;
                gridLogs.Columns["Operation"].HeaderText = Localizable.Strings.Operation;

                gridLogs.Columns["ObjectName"].Width = 300;
                gridLogs.Columns["ObjectName"].Frozen = false;
                gridLogs.Columns["ObjectName"].HeaderText = Localizable.Strings.ObjectName;

                gridLogs.Columns["Type"].Width = 80;
                gridLogs.Columns["Type"].Frozen = false;
                gridLogs.Columns["Type"].HeaderText = Localizable.Strings.Type;
                // The Type column fills the remaining width. FillWeight and MinimumWidth both
                // become 80, so it never shrinks below its starting width.
                gridLogs.Columns["Type"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                gridLogs.Columns["Type"].FillWeight = gridLogs.Columns["Type"].Width;
                gridLogs.Columns["Type"].MinimumWidth = (int)gridLogs.Columns["Type"].FillWeight;
            }
            catch (Exception ex)
            {
                // A binding failure is reported to the user instead of escaping the Logs setter.
                InfoBox.ShowError(ex.Message);
            }
        }

        protected override void btnButtonCustom_Click(object sender, EventArgs e)
        {
            try
            {
                // The same localized string serves as the filter description and as the key for
                // the remembered directory.
                var filePath = GetFilePath(Localizable.Strings.SQLScriptFile, FileTypes.Sql, Localizable.Strings.SQLScriptFile);

                // A cancelled dialog returns null, so no generator is created, nothing is written
                // and no message appears.
                var generator = string.IsNullOrWhiteSpace(filePath)
                    ? null
                    : new DataModelSchemaGenerator(_document, filePath);
                generator?.GenerateSyncToFile(SelectedActionNames?.ToList(), ScriptType);

                if (generator != null)
                {
                    InfoBox.Show(string.Format(Localizable.Strings.ScriptHasBeenAdded, generator.FilePath));
                }

                // Clearing DialogResult keeps the dialog open after saving, so the user can still
                // execute or cancel.
                DialogResult = DialogResult.None;
            }
            catch (CPException ex)
            {
                // Only CPException is caught here; any other exception propagates to the caller.
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Selects the script file path.
        /// </summary>
        private string GetFilePath(string description, FileTypes fileTypes,
            string tagForNextTimeDefault)
        {
            var dialog = new FileSelectionDialog(fileTypes, FileUsage.Write, string.Empty, false, null)
            {
                MultiSelect = false,
                InitialDirectory = DefaultManager.GetDefault(tagForNextTimeDefault),
                AddCombinedFilter = true,
                CombinedFilterDescription = description
            };

            if (dialog.Show() != DialogResult.OK)
            {
                return null;
            }

            //If user definitely selected a folder then rmember for next time.
            if (!string.IsNullOrEmpty(dialog.DirectoryPath))
            {
                // Only a non-empty directory is stored, so an empty result keeps the previous
                // default.
                DefaultManager.SetDefault(tagForNextTimeDefault, dialog.DirectoryPath);
            }

            // FilePaths is replaced by a one-element array, so the check below always returns
            // dialog.FilePath.
            dialog.FilePaths = new[] {dialog.FilePath};

            var files = dialog.FilePaths;

            return files != null && files.Length > 0 ? files[0] : string.Empty;
        }

        private void gridLogs_KeyDown(object sender, KeyEventArgs e)
        {
            // Lets the keyboard user confirm from the grid without tabbing to the OK button.
            if (e.KeyCode == Keys.Return)
                bitmapButtonOK.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the top panel, with its icon, confirmation label and connection label, above a
        /// read-only grid that fills the rest. Row headers are hidden and the window is centred
        /// with a minimum size.
        /// </summary>
        private void InitializeComponent()
        {
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();
            var dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.panelTop = new Panel();
            this.lblConnection = new Label();
            this.lblConfirm = new Label();
            this.panelBottomBody = new Panel();
            this.gridLogs = new SelmerelDataGridView();
            this.pictureBox1 = new PictureBox();
            this.panelBody.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelBottomBody.SuspendLayout();
            ((ISupportInitialize)(this.gridLogs)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.panelBottomBody);
            this.panelBody.Controls.Add(this.panelTop);
            this.panelBody.Size = new Size(498, 449);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.lblConnection);
            this.panelTop.Controls.Add(this.lblConfirm);
            this.panelTop.Controls.Add(this.pictureBox1);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(498, 51);
            this.panelTop.TabIndex = 8;
            // 
            // lblConnection
            // 
            this.lblConnection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblConnection.AutoEllipsis = true;
            this.lblConnection.ForeColor = SystemColors.GrayText;
            this.lblConnection.Location = new Point(3, 33);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new Size(492, 18);
            this.lblConnection.TabIndex = 15;
            this.lblConnection.TextAlign = ContentAlignment.BottomLeft;
            // 
            // lblConfirm
            // 
            this.lblConfirm.Location = new Point(21, 3);
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Size = new Size(464, 21);
            this.lblConfirm.TabIndex = 14;
            this.lblConfirm.Text = "Are you sure you want to apply the following changes?";
            this.lblConfirm.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panelBottomBody
            // 
            this.panelBottomBody.Controls.Add(this.gridLogs);
            this.panelBottomBody.Dock = DockStyle.Fill;
            this.panelBottomBody.Location = new Point(0, 51);
            this.panelBottomBody.Name = "panelBottomBody";
            this.panelBottomBody.Size = new Size(498, 398);
            this.panelBottomBody.TabIndex = 9;
            // 
            // gridLogs
            // 
            this.gridLogs.AllowUserToAddRows = false;
            this.gridLogs.AllowUserToDeleteRows = false;
            this.gridLogs.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
            this.gridLogs.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gridLogs.BackgroundColor = SystemColors.Window;
            this.gridLogs.BorderStyle = BorderStyle.None;
            this.gridLogs.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.gridLogs.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridLogs.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            this.gridLogs.DefaultCellStyle = dataGridViewCellStyle3;
            this.gridLogs.DisplayDeleteCommand = true;
            this.gridLogs.DisplayNullValues = false;
            this.gridLogs.DisplayRowNumbers = false;
            this.gridLogs.Dock = DockStyle.Fill;
            this.gridLogs.GridColor = Color.LightGray;
            this.gridLogs.Location = new Point(0, 0);
            this.gridLogs.MRUTag = null;
            this.gridLogs.Name = "gridLogs";
            this.gridLogs.ReadOnly = true;
            this.gridLogs.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = Color.White;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            this.gridLogs.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.gridLogs.RowHeadersVisible = false;
            this.gridLogs.RowHeadersWidth = 38;
            this.gridLogs.ShowCellToolTips = false;
            this.gridLogs.Size = new Size(498, 398);
            this.gridLogs.TabIndex = 15;
            this.gridLogs.KeyDown += new KeyEventHandler(this.gridLogs_KeyDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Selmerel.TransferFlowUI.Properties.Resources.alert;
            this.pictureBox1.Location = new Point(4, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(25, 24);
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            // 
            // FormApplyScripts
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(498, 472);
            this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            this.MinimumSize = new Size(514, 511);
            this.Name = "FormApplyScripts";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Apply Scripts";
            this.panelBody.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelBottomBody.ResumeLayout(false);
            ((ISupportInitialize)(this.gridLogs)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }

    class LogGridRow
    {
        public string Operation { get; set; }
        public string ObjectName { get; set; }
        public string Type { get; set; }
    }
}
