using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    partial class ApiImportControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxConnection = new System.Windows.Forms.GroupBox();
            this.comboboxConnections = new System.Windows.Forms.ComboBox();
            this.checkBoxUseExisting = new System.Windows.Forms.CheckBox();
            this.labelHint = new System.Windows.Forms.Label();
            this.enumComboBoxApiImportSource = new Selmerel.WindowsControls.EnumComboBox();
            this.groupBoxCustomApiSet = new System.Windows.Forms.GroupBox();
            this.textBoxBaseUrl = new System.Windows.Forms.TextBox();
            this.labelBaseUrl = new System.Windows.Forms.Label();
            this.textBoxCustomApiSet = new System.Windows.Forms.TextBox();
            this.labelCustomApiSetName = new System.Windows.Forms.Label();
            this.groupBoxBaseUrl = new System.Windows.Forms.GroupBox();
            this.checkBoxIgnoreCertificates = new System.Windows.Forms.CheckBox();
            this.textBoxUrl = new System.Windows.Forms.TextBox();
            this.labelUrl = new System.Windows.Forms.Label();
            this.filePathTextBoxAndButtonWithCloudControl1 = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.labelSource = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.groupBoxConnection.SuspendLayout();
            this.groupBoxCustomApiSet.SuspendLayout();
            this.groupBoxBaseUrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBoxConnection);
            this.panel1.Controls.Add(this.labelHint);
            this.panel1.Controls.Add(this.enumComboBoxApiImportSource);
            this.panel1.Controls.Add(this.groupBoxCustomApiSet);
            this.panel1.Controls.Add(this.groupBoxBaseUrl);
            this.panel1.Controls.Add(this.filePathTextBoxAndButtonWithCloudControl1);
            this.panel1.Controls.Add(this.labelSource);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.MinimumSize = new System.Drawing.Size(844, 373);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(844, 373);
            this.panel1.TabIndex = 0;
            // 
            // groupBoxConnection
            // 
            this.groupBoxConnection.Controls.Add(this.comboboxConnections);
            this.groupBoxConnection.Controls.Add(this.checkBoxUseExisting);
            this.groupBoxConnection.Location = new System.Drawing.Point(8, 171);
            this.groupBoxConnection.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxConnection.Name = "groupBoxConnection";
            this.groupBoxConnection.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxConnection.Size = new System.Drawing.Size(750, 123);
            this.groupBoxConnection.TabIndex = 41;
            this.groupBoxConnection.TabStop = false;
            this.groupBoxConnection.Text = "Shared Connection";
            // 
            // comboboxConnections
            // 
            this.comboboxConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboboxConnections.Enabled = false;
            this.comboboxConnections.FormattingEnabled = true;
            this.comboboxConnections.Location = new System.Drawing.Point(114, 53);
            this.comboboxConnections.Margin = new System.Windows.Forms.Padding(4);
            this.comboboxConnections.Name = "comboboxConnections";
            this.comboboxConnections.Size = new System.Drawing.Size(609, 24);
            this.comboboxConnections.TabIndex = 1;
            this.comboboxConnections.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnections_SelectedIndexChanged);
            // 
            // checkBoxUseExisting
            // 
            this.checkBoxUseExisting.AutoSize = true;
            this.checkBoxUseExisting.Location = new System.Drawing.Point(114, 24);
            this.checkBoxUseExisting.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxUseExisting.Name = "checkBoxUseExisting";
            this.checkBoxUseExisting.Size = new System.Drawing.Size(182, 21);
            this.checkBoxUseExisting.TabIndex = 0;
            this.checkBoxUseExisting.Text = "Use Existing Connection";
            this.checkBoxUseExisting.UseVisualStyleBackColor = true;
            this.checkBoxUseExisting.CheckedChanged += new System.EventHandler(this.checkBoxUseExisting_CheckedChanged);
            // 
            // labelHint
            // 
            this.labelHint.AutoEllipsis = true;
            this.labelHint.BackColor = System.Drawing.SystemColors.Window;
            this.labelHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelHint.Location = new System.Drawing.Point(313, 2);
            this.labelHint.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelHint.Name = "labelHint";
            this.labelHint.Size = new System.Drawing.Size(445, 23);
            this.labelHint.TabIndex = 40;
            this.labelHint.Text = "(Select or enter a response header that will contain next page Url)";
            // 
            // enumComboBoxApiImportSource
            // 
            this.enumComboBoxApiImportSource.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxApiImportSource.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxApiImportSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxApiImportSource.FormattingEnabled = true;
            this.enumComboBoxApiImportSource.Location = new System.Drawing.Point(144, 0);
            this.enumComboBoxApiImportSource.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxApiImportSource.Name = "enumComboBoxApiImportSource";
            this.enumComboBoxApiImportSource.Size = new System.Drawing.Size(160, 24);
            this.enumComboBoxApiImportSource.TabIndex = 14;
            // 
            // groupBoxCustomApiSet
            // 
            this.groupBoxCustomApiSet.Controls.Add(this.textBoxBaseUrl);
            this.groupBoxCustomApiSet.Controls.Add(this.labelBaseUrl);
            this.groupBoxCustomApiSet.Controls.Add(this.textBoxCustomApiSet);
            this.groupBoxCustomApiSet.Controls.Add(this.labelCustomApiSetName);
            this.groupBoxCustomApiSet.Location = new System.Drawing.Point(8, 43);
            this.groupBoxCustomApiSet.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxCustomApiSet.Name = "groupBoxCustomApiSet";
            this.groupBoxCustomApiSet.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxCustomApiSet.Size = new System.Drawing.Size(750, 118);
            this.groupBoxCustomApiSet.TabIndex = 11;
            this.groupBoxCustomApiSet.TabStop = false;
            this.groupBoxCustomApiSet.Text = "Custom Api Set";
            // 
            // textBoxBaseUrl
            // 
            this.textBoxBaseUrl.Location = new System.Drawing.Point(114, 73);
            this.textBoxBaseUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxBaseUrl.Name = "textBoxBaseUrl";
            this.textBoxBaseUrl.Size = new System.Drawing.Size(609, 22);
            this.textBoxBaseUrl.TabIndex = 9;
            // 
            // labelBaseUrl
            // 
            this.labelBaseUrl.AutoSize = true;
            this.labelBaseUrl.Location = new System.Drawing.Point(5, 75);
            this.labelBaseUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelBaseUrl.Name = "labelBaseUrl";
            this.labelBaseUrl.Size = new System.Drawing.Size(76, 17);
            this.labelBaseUrl.TabIndex = 10;
            this.labelBaseUrl.Text = "Base URL:";
            // 
            // textBoxCustomApiSet
            // 
            this.textBoxCustomApiSet.Location = new System.Drawing.Point(114, 26);
            this.textBoxCustomApiSet.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxCustomApiSet.Name = "textBoxCustomApiSet";
            this.textBoxCustomApiSet.Size = new System.Drawing.Size(609, 22);
            this.textBoxCustomApiSet.TabIndex = 7;
            // 
            // labelCustomApiSetName
            // 
            this.labelCustomApiSetName.AutoSize = true;
            this.labelCustomApiSetName.Location = new System.Drawing.Point(5, 28);
            this.labelCustomApiSetName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCustomApiSetName.Name = "labelCustomApiSetName";
            this.labelCustomApiSetName.Size = new System.Drawing.Size(49, 17);
            this.labelCustomApiSetName.TabIndex = 8;
            this.labelCustomApiSetName.Text = "Name:";
            // 
            // groupBoxBaseUrl
            // 
            this.groupBoxBaseUrl.Controls.Add(this.checkBoxIgnoreCertificates);
            this.groupBoxBaseUrl.Controls.Add(this.textBoxUrl);
            this.groupBoxBaseUrl.Controls.Add(this.labelUrl);
            this.groupBoxBaseUrl.Location = new System.Drawing.Point(8, 43);
            this.groupBoxBaseUrl.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxBaseUrl.Name = "groupBoxBaseUrl";
            this.groupBoxBaseUrl.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxBaseUrl.Size = new System.Drawing.Size(750, 118);
            this.groupBoxBaseUrl.TabIndex = 10;
            this.groupBoxBaseUrl.TabStop = false;
            this.groupBoxBaseUrl.Text = "Base URL";
            this.groupBoxBaseUrl.Visible = false;
            // 
            // checkBoxIgnoreCertificates
            // 
            this.checkBoxIgnoreCertificates.AutoSize = true;
            this.checkBoxIgnoreCertificates.Location = new System.Drawing.Point(114, 73);
            this.checkBoxIgnoreCertificates.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIgnoreCertificates.Name = "checkBoxIgnoreCertificates";
            this.checkBoxIgnoreCertificates.Size = new System.Drawing.Size(289, 21);
            this.checkBoxIgnoreCertificates.TabIndex = 2;
            this.checkBoxIgnoreCertificates.Text = "Ignore certificate errors over HTTPS/SSL";
            this.checkBoxIgnoreCertificates.UseVisualStyleBackColor = true;
            this.checkBoxIgnoreCertificates.Visible = false;
            // 
            // textBoxUrl
            // 
            this.textBoxUrl.Location = new System.Drawing.Point(114, 26);
            this.textBoxUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.Size = new System.Drawing.Size(609, 22);
            this.textBoxUrl.TabIndex = 7;
            // 
            // labelUrl
            // 
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(5, 28);
            this.labelUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(76, 17);
            this.labelUrl.TabIndex = 8;
            this.labelUrl.Text = "Base URL:";
            // 
            // filePathTextBoxAndButtonWithCloudControl1
            // 
            this.filePathTextBoxAndButtonWithCloudControl1.AllowFileEdit = true;
            this.filePathTextBoxAndButtonWithCloudControl1.AllowSkinning = true;
            this.filePathTextBoxAndButtonWithCloudControl1.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonWithCloudControl1.Description = "File Location";
            this.filePathTextBoxAndButtonWithCloudControl1.DesignerContext = null;
            this.filePathTextBoxAndButtonWithCloudControl1.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathTextBoxAndButtonWithCloudControl1.FileContext = null;
            this.filePathTextBoxAndButtonWithCloudControl1.FilePathLabelText = "File Path:";
            this.filePathTextBoxAndButtonWithCloudControl1.FileTypes = FileTypes.Json | FileTypes.Yaml;
            this.filePathTextBoxAndButtonWithCloudControl1.FileUsage = default(FileUsage);
            this.filePathTextBoxAndButtonWithCloudControl1.IsDirectory = false;
            this.filePathTextBoxAndButtonWithCloudControl1.Location = new System.Drawing.Point(8, 43);
            this.filePathTextBoxAndButtonWithCloudControl1.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.filePathTextBoxAndButtonWithCloudControl1.Name = "filePathTextBoxAndButtonWithCloudControl1";
            this.filePathTextBoxAndButtonWithCloudControl1.Size = new System.Drawing.Size(750, 79);
            this.filePathTextBoxAndButtonWithCloudControl1.SuspendFocusBasedNotification = false;
            this.filePathTextBoxAndButtonWithCloudControl1.TabIndex = 8;
            // 
            // labelSource
            // 
            this.labelSource.AutoSize = true;
            this.labelSource.Location = new System.Drawing.Point(15, 5);
            this.labelSource.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSource.Name = "labelSource";
            this.labelSource.Size = new System.Drawing.Size(125, 17);
            this.labelSource.TabIndex = 5;
            this.labelSource.Text = "API Import Source:";
            // 
            // ApiImportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(844, 373);
            this.Name = "ApiImportControl";
            this.Size = new System.Drawing.Size(844, 373);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxConnection.ResumeLayout(false);
            this.groupBoxConnection.PerformLayout();
            this.groupBoxCustomApiSet.ResumeLayout(false);
            this.groupBoxCustomApiSet.PerformLayout();
            this.groupBoxBaseUrl.ResumeLayout(false);
            this.groupBoxBaseUrl.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelSource;
        private Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl filePathTextBoxAndButtonWithCloudControl1;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.TextBox textBoxUrl;
        private System.Windows.Forms.GroupBox groupBoxBaseUrl;
        private System.Windows.Forms.GroupBox groupBoxCustomApiSet;
        public System.Windows.Forms.TextBox textBoxCustomApiSet;
        private System.Windows.Forms.Label labelCustomApiSetName;
        public System.Windows.Forms.TextBox textBoxBaseUrl;
        private System.Windows.Forms.Label labelBaseUrl;
        private Selmerel.WindowsControls.EnumComboBox enumComboBoxApiImportSource;
        private System.Windows.Forms.Label labelHint;
        private System.Windows.Forms.GroupBox groupBoxConnection;
        private System.Windows.Forms.ComboBox comboboxConnections;
        private System.Windows.Forms.CheckBox checkBoxUseExisting;
        private System.Windows.Forms.CheckBox checkBoxIgnoreCertificates;
    }
}
