using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	partial class FormApiBrowserAddRequest : OKCancelDialogForm   
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBoxRequestName;
		private System.Windows.Forms.Label labelRequestName;
		private System.Windows.Forms.Label labelRequestMethod;
		private EnumComboBox enumComboBoxRestMethod;
		private System.Windows.Forms.TextBox textBoxRequestUrl;
		private System.Windows.Forms.Label labelRquestUrl;
		private System.Windows.Forms.ErrorProvider errorProvider1;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelRequestName = new System.Windows.Forms.Label();
			this.textBoxRequestName = new System.Windows.Forms.TextBox();
			this.labelRequestMethod = new System.Windows.Forms.Label();
			this.enumComboBoxRestMethod = new Selmerel.WindowsControls.EnumComboBox();
			this.textBoxRequestUrl = new System.Windows.Forms.TextBox();
			this.labelRquestUrl = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.panelBody.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.textBoxRequestUrl);
			this.panelBody.Controls.Add(this.labelRquestUrl);
			this.panelBody.Controls.Add(this.enumComboBoxRestMethod);
			this.panelBody.Controls.Add(this.labelRequestMethod);
			this.panelBody.Controls.Add(this.textBoxRequestName);
			this.panelBody.Controls.Add(this.labelRequestName);
			this.panelBody.Margin = new System.Windows.Forms.Padding(5);
			this.panelBody.Size = new System.Drawing.Size(616, 191);
			// 
			// labelRequestName
			// 
			this.labelRequestName.AutoSize = true;
			this.labelRequestName.Location = new System.Drawing.Point(13, 18);
			this.labelRequestName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelRequestName.Name = "labelRequestName";
			this.labelRequestName.Size = new System.Drawing.Size(106, 17);
			this.labelRequestName.TabIndex = 0;
			this.labelRequestName.Text = "Request Name:";
			// 
			// textBoxRequestName
			// 
			this.textBoxRequestName.Location = new System.Drawing.Point(140, 15);
			this.textBoxRequestName.Margin = new System.Windows.Forms.Padding(4);
			this.textBoxRequestName.Name = "textBoxRequestName";
			this.textBoxRequestName.Size = new System.Drawing.Size(424, 22);
			this.textBoxRequestName.TabIndex = 1;
			// 
			// labelRequestMethod
			// 
			this.labelRequestMethod.AutoSize = true;
			this.labelRequestMethod.Location = new System.Drawing.Point(13, 118);
			this.labelRequestMethod.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelRequestMethod.Name = "labelRequestMethod";
			this.labelRequestMethod.Size = new System.Drawing.Size(100, 17);
			this.labelRequestMethod.TabIndex = 2;
			this.labelRequestMethod.Text = "HTTP Method:";
			// 
			// enumComboBoxRestMethod
			// 
			this.enumComboBoxRestMethod.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxRestMethod.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxRestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxRestMethod.FormattingEnabled = true;
			this.enumComboBoxRestMethod.Location = new System.Drawing.Point(140, 114);
			this.enumComboBoxRestMethod.Margin = new System.Windows.Forms.Padding(4);
			this.enumComboBoxRestMethod.Name = "enumComboBoxRestMethod";
			this.enumComboBoxRestMethod.Size = new System.Drawing.Size(160, 24);
			this.enumComboBoxRestMethod.TabIndex = 3;
			// 
			// textBoxRequestUrl
			// 
			this.textBoxRequestUrl.Location = new System.Drawing.Point(140, 64);
			this.textBoxRequestUrl.Margin = new System.Windows.Forms.Padding(4);
			this.textBoxRequestUrl.Name = "textBoxRequestUrl";
			this.textBoxRequestUrl.Size = new System.Drawing.Size(424, 22);
			this.textBoxRequestUrl.TabIndex = 2;
			// 
			// labelRquestUrl
			// 
			this.labelRquestUrl.AutoSize = true;
			this.labelRquestUrl.Location = new System.Drawing.Point(13, 68);
			this.labelRquestUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelRquestUrl.Name = "labelRquestUrl";
			this.labelRquestUrl.Size = new System.Drawing.Size(73, 17);
			this.labelRquestUrl.TabIndex = 5;
			this.labelRquestUrl.Text = "Resource:";
			// 
			// errorProvider1
			// 
			this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider1.ContainerControl = this;
			// 
			// FormApiBrowserAddRequest
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(616, 219);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			
			this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.MaximumSize = this.ClientSize;
			this.MinimumSize = this.ClientSize;
			this.Name = "FormApiBrowserAddRequest";
			this.ShowCancel = true;
			this.ShowCustomButton = true;
			this.helpProvider.SetShowHelp(this, true);
			this.ShowIcon = false;
			this.Text = "Add Request";
			this.panelBody.ResumeLayout(false);
			this.panelBody.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
