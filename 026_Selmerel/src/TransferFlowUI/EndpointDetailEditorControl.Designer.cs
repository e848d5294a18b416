using System.Windows.Forms;

namespace Selmerel.TransferFlowUI
{
	partial class EndpointDetailEditorControl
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

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox textBoxApiPathPrefix;
		private System.Windows.Forms.Label labelApiPath;
		private System.Windows.Forms.Label labelError;
		private System.Windows.Forms.Label labelParameters;
		private System.Windows.Forms.GroupBox groupBoxConfig;
		private System.Windows.Forms.Label label1;
		private WindowsControls.EnumComboBox enumComboBoxRestMethod;
		private System.Windows.Forms.Label labelErrorHandler;
		private System.Windows.Forms.ComboBox comboBoxErrorHandler;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			groupBox1 = new GroupBox();
			groupBoxConfig = new GroupBox();
			label1 = new Label();
			enumComboBoxRestMethod = new WindowsControls.EnumComboBox();
			labelApiPath = new Label();
			labelParameters = new Label();
			textBoxApiPathPrefix = new TextBox();
			labelError = new Label();
			comboBoxErrorHandler = new ComboBox();
			labelErrorHandler = new Label();
			groupBox1.SuspendLayout();
			groupBoxConfig.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(groupBoxConfig);
			groupBox1.Location = new System.Drawing.Point(3, 3);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(575, 365);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			// 
			// groupBoxConfig
			// 
			groupBoxConfig.Controls.Add(labelErrorHandler);
			groupBoxConfig.Controls.Add(comboBoxErrorHandler);
			groupBoxConfig.Controls.Add(label1);
			groupBoxConfig.Controls.Add(enumComboBoxRestMethod);
			groupBoxConfig.Controls.Add(labelApiPath);
			groupBoxConfig.Controls.Add(labelParameters);
			groupBoxConfig.Controls.Add(textBoxApiPathPrefix);
			groupBoxConfig.Controls.Add(labelError);
			groupBoxConfig.Location = new System.Drawing.Point(6, 19);
			groupBoxConfig.Name = "groupBoxConfig";
			groupBoxConfig.Size = new System.Drawing.Size(563, 177);
			groupBoxConfig.TabIndex = 5;
			groupBoxConfig.TabStop = false;
			groupBoxConfig.Text = "Configuration";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(9, 82);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(46, 13);
			label1.TabIndex = 6;
			label1.Text = "Method:";
			// 
			// enumComboBoxRestMethod
			// 
			enumComboBoxRestMethod.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			enumComboBoxRestMethod.AutoCompleteSource = AutoCompleteSource.ListItems;
			enumComboBoxRestMethod.DropDownStyle = ComboBoxStyle.DropDownList;
			enumComboBoxRestMethod.FormattingEnabled = true;
			enumComboBoxRestMethod.Location = new System.Drawing.Point(87, 79);
			enumComboBoxRestMethod.Name = "enumComboBoxRestMethod";
			enumComboBoxRestMethod.Size = new System.Drawing.Size(231, 21);
			enumComboBoxRestMethod.TabIndex = 5;
			enumComboBoxRestMethod.SelectedIndexChanged += enumComboBoxRestMethod_SelectedIndexChanged;
			// 
			// labelApiPath
			// 
			labelApiPath.AutoSize = true;
			labelApiPath.Location = new System.Drawing.Point(9, 22);
			labelApiPath.Name = "labelApiPath";
			labelApiPath.Size = new System.Drawing.Size(50, 13);
			labelApiPath.TabIndex = 0;
			labelApiPath.Text = "Api Path:";
			// 
			// labelParameters
			// 
			labelParameters.AutoSize = true;
			labelParameters.Location = new System.Drawing.Point(324, 22);
			labelParameters.Name = "labelParameters";
			labelParameters.Size = new System.Drawing.Size(0, 13);
			labelParameters.TabIndex = 4;
			// 
			// textBoxApiPathPrefix
			// 
			textBoxApiPathPrefix.Location = new System.Drawing.Point(87, 19);
			textBoxApiPathPrefix.Name = "textBoxApiPathPrefix";
			textBoxApiPathPrefix.Size = new System.Drawing.Size(231, 20);
			textBoxApiPathPrefix.TabIndex = 1;
			textBoxApiPathPrefix.TextChanged += textBoxApiPath_TextChanged;
			// 
			// labelError
			// 
			labelError.AutoSize = true;
			labelError.Location = new System.Drawing.Point(74, 51);
			labelError.Name = "labelError";
			labelError.Size = new System.Drawing.Size(53, 13);
			labelError.TabIndex = 3;
			labelError.Text = "Error Text";
			// 
			// comboBoxErrorHandler
			// 
			comboBoxErrorHandler.FormattingEnabled = true;
			comboBoxErrorHandler.Location = new System.Drawing.Point(87, 106);
			comboBoxErrorHandler.Name = "comboBoxErrorHandler";
			comboBoxErrorHandler.Size = new System.Drawing.Size(231, 21);
			comboBoxErrorHandler.TabIndex = 7;
			comboBoxErrorHandler.SelectedIndexChanged += comboBoxErrorHandler_SelectedIndexChanged;
			// 
			// labelErrorHandler
			// 
			labelErrorHandler.AutoSize = true;
			labelErrorHandler.Location = new System.Drawing.Point(9, 109);
			labelErrorHandler.Name = "labelErrorHandler";
			labelErrorHandler.Size = new System.Drawing.Size(72, 13);
			labelErrorHandler.TabIndex = 8;
			labelErrorHandler.Text = "Error Handler:";
			// 
			// EndpointDetailEditorControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Name = "EndpointDetailEditorControl";
			Size = new System.Drawing.Size(581, 470);
			groupBox1.ResumeLayout(false);
			groupBoxConfig.ResumeLayout(false);
			groupBoxConfig.PerformLayout();
			ResumeLayout(false);
		}
	}
}
