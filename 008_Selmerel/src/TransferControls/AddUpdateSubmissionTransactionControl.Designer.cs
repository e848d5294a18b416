namespace Selmerel.TransferControls
{
    partial class AddUpdateSubmissionTransactionControl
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
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.textBoxTransactionSetID = new System.Windows.Forms.TextBox();
            this.textBoxTransactionSetControlNumber = new System.Windows.Forms.TextBox();
            this.textBoxFunctionGroupControlNumber = new System.Windows.Forms.TextBox();
            this.textBoxInterchangeControlNumber = new System.Windows.Forms.TextBox();
            this.textBoxTransactionID = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTID = new System.Windows.Forms.Label();
            this.lblTSCN = new System.Windows.Forms.Label();
            this.lblFGCN = new System.Windows.Forms.Label();
            this.lblICN = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.textBoxApiUrl = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblApiUrl = new System.Windows.Forms.Label();
            this.comboBoxRecent = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.comboBoxRecent);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.textBoxText);
            this.panel1.Controls.Add(this.textBoxTransactionSetID);
            this.panel1.Controls.Add(this.textBoxTransactionSetControlNumber);
            this.panel1.Controls.Add(this.textBoxFunctionGroupControlNumber);
            this.panel1.Controls.Add(this.textBoxInterchangeControlNumber);
            this.panel1.Controls.Add(this.textBoxTransactionID);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblTID);
            this.panel1.Controls.Add(this.lblTSCN);
            this.panel1.Controls.Add(this.lblFGCN);
            this.panel1.Controls.Add(this.lblICN);
            this.panel1.Controls.Add(this.textBoxPassword);
            this.panel1.Controls.Add(this.textBoxUserName);
            this.panel1.Controls.Add(this.textBoxApiUrl);
            this.panel1.Controls.Add(this.lblPassword);
            this.panel1.Controls.Add(this.lblUserName);
            this.panel1.Controls.Add(this.lblApiUrl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(565, 437);
            this.panel1.TabIndex = 0;
            // 
            // textBoxText
            // 
            this.textBoxText.Location = new System.Drawing.Point(213, 303);
            this.textBoxText.Multiline = true;
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.Size = new System.Drawing.Size(306, 119);
            this.textBoxText.TabIndex = 25;
            // 
            // textBoxTransactionSetID
            // 
            this.textBoxTransactionSetID.Location = new System.Drawing.Point(213, 277);
            this.textBoxTransactionSetID.Name = "textBoxTransactionSetID";
            this.textBoxTransactionSetID.Size = new System.Drawing.Size(306, 20);
            this.textBoxTransactionSetID.TabIndex = 24;
            // 
            // textBoxTransactionSetControlNumber
            // 
            this.textBoxTransactionSetControlNumber.Location = new System.Drawing.Point(213, 251);
            this.textBoxTransactionSetControlNumber.Name = "textBoxTransactionSetControlNumber";
            this.textBoxTransactionSetControlNumber.Size = new System.Drawing.Size(306, 20);
            this.textBoxTransactionSetControlNumber.TabIndex = 23;
            // 
            // textBoxFunctionGroupControlNumber
            // 
            this.textBoxFunctionGroupControlNumber.Location = new System.Drawing.Point(213, 225);
            this.textBoxFunctionGroupControlNumber.Name = "textBoxFunctionGroupControlNumber";
            this.textBoxFunctionGroupControlNumber.Size = new System.Drawing.Size(306, 20);
            this.textBoxFunctionGroupControlNumber.TabIndex = 22;
            // 
            // textBoxInterchangeControlNumber
            // 
            this.textBoxInterchangeControlNumber.Location = new System.Drawing.Point(213, 199);
            this.textBoxInterchangeControlNumber.Name = "textBoxInterchangeControlNumber";
            this.textBoxInterchangeControlNumber.Size = new System.Drawing.Size(306, 20);
            this.textBoxInterchangeControlNumber.TabIndex = 21;
            // 
            // textBoxTransactionID
            // 
            this.textBoxTransactionID.Location = new System.Drawing.Point(213, 173);
            this.textBoxTransactionID.Name = "textBoxTransactionID";
            this.textBoxTransactionID.Size = new System.Drawing.Size(306, 20);
            this.textBoxTransactionID.TabIndex = 20;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 306);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Text:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "Transaction ID:";
            // 
            // lblTID
            // 
            this.lblTID.AutoSize = true;
            this.lblTID.Location = new System.Drawing.Point(27, 280);
            this.lblTID.Name = "lblTID";
            this.lblTID.Size = new System.Drawing.Size(96, 13);
            this.lblTID.TabIndex = 17;
            this.lblTID.Text = "Transaction Set ID:";
            // 
            // lblTSCN
            // 
            this.lblTSCN.AutoSize = true;
            this.lblTSCN.Location = new System.Drawing.Point(27, 254);
            this.lblTSCN.Name = "lblTSCN";
            this.lblTSCN.Size = new System.Drawing.Size(158, 13);
            this.lblTSCN.TabIndex = 16;
            this.lblTSCN.Text = "Transaction Set Control Number:";
            // 
            // lblFGCN
            // 
            this.lblFGCN.AutoSize = true;
            this.lblFGCN.Location = new System.Drawing.Point(27, 228);
            this.lblFGCN.Name = "lblFGCN";
            this.lblFGCN.Size = new System.Drawing.Size(156, 13);
            this.lblFGCN.TabIndex = 15;
            this.lblFGCN.Text = "Function Group Control Number:";
            // 
            // lblICN
            // 
            this.lblICN.AutoSize = true;
            this.lblICN.Location = new System.Drawing.Point(27, 202);
            this.lblICN.Name = "lblICN";
            this.lblICN.Size = new System.Drawing.Size(140, 13);
            this.lblICN.TabIndex = 14;
            this.lblICN.Text = "Interchange Control Number:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(213, 121);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(306, 20);
            this.textBoxPassword.TabIndex = 13;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(213, 95);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(306, 20);
            this.textBoxUserName.TabIndex = 12;
            // 
            // textBoxApiUrl
            // 
            this.textBoxApiUrl.Location = new System.Drawing.Point(213, 69);
            this.textBoxApiUrl.Name = "textBoxApiUrl";
            this.textBoxApiUrl.Size = new System.Drawing.Size(306, 20);
            this.textBoxApiUrl.TabIndex = 11;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(26, 128);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 10;
            this.lblPassword.Text = "Password:";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(27, 102);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(60, 13);
            this.lblUserName.TabIndex = 9;
            this.lblUserName.Text = "User Name:";
            // 
            // lblApiUrl
            // 
            this.lblApiUrl.AutoSize = true;
            this.lblApiUrl.Location = new System.Drawing.Point(27, 76);
            this.lblApiUrl.Name = "lblApiUrl";
            this.lblApiUrl.Size = new System.Drawing.Size(38, 13);
            this.lblApiUrl.TabIndex = 8;
            this.lblApiUrl.Text = "Api Url:";
            // 
            // comboBoxRecent
            // 
            this.comboBoxRecent.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxRecent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRecent.FormattingEnabled = true;
            this.comboBoxRecent.Location = new System.Drawing.Point(213, 21);
            this.comboBoxRecent.Name = "comboBoxRecent";
            this.comboBoxRecent.Size = new System.Drawing.Size(306, 21);
            this.comboBoxRecent.TabIndex = 33;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(27, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 32;
            this.label3.Text = "Recent:";
            // 
            // AddUpdateSubmissionTransactionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "AddUpdateSubmissionTransactionControl";
            this.Size = new System.Drawing.Size(565, 437);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.TextBox textBoxApiUrl;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblApiUrl;
        private System.Windows.Forms.Label lblTSCN;
        private System.Windows.Forms.Label lblFGCN;
        private System.Windows.Forms.Label lblICN;
        private System.Windows.Forms.Label lblTID;
        private System.Windows.Forms.TextBox textBoxTransactionID;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxInterchangeControlNumber;
        private System.Windows.Forms.TextBox textBoxFunctionGroupControlNumber;
        private System.Windows.Forms.TextBox textBoxTransactionSetControlNumber;
        private System.Windows.Forms.TextBox textBoxTransactionSetID;
        private System.Windows.Forms.TextBox textBoxText;
        private System.Windows.Forms.ComboBox comboBoxRecent;
        private System.Windows.Forms.Label label3;
    }
}
