namespace Selmerel.WindowsControls
{
	public partial class UserControlExpressionBuilder
	{
		protected System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Panel panelCompile;
		protected System.Windows.Forms.Label labelMessage;
		protected System.Windows.Forms.Label labelStatus;
		protected System.Windows.Forms.Label labelCompileMessage;
		protected System.Windows.Forms.Label labelCompileStatus;
		protected System.Windows.Forms.Panel panelExpression;
		protected BitmapButton buttonCompile;
		protected System.Windows.Forms.Label labelExpression;
		protected System.Windows.Forms.GroupBox groupBoxFunctions;
		private RuleFunctionListBox listBoxFunctions;
		protected System.Windows.Forms.GroupBox groupBoxObjects;
		protected ObjectTree cpTreeObjects;
		protected System.Windows.Forms.Panel panelBody;
		protected System.Windows.Forms.Panel panelExpressionLabel;
		protected System.Windows.Forms.Panel panelExpressionText;
		protected System.Windows.Forms.Label labelRuntimeErrorMessage;
		protected System.Windows.Forms.TextBox textBoxRunetimeErrorMessage;
		private System.Windows.Forms.Splitter splitter;
		public System.Windows.Forms.Panel panelRuntimeErrorMessage;
		private ExpressionEditor ruleEditor;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.LinkLabel linkLabelErrorDetail;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.panelCompile = new System.Windows.Forms.Panel();
			this.linkLabelErrorDetail = new System.Windows.Forms.LinkLabel();
			this.buttonCompile = new BitmapButton();
			this.labelMessage = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.labelCompileMessage = new System.Windows.Forms.Label();
			this.labelCompileStatus = new System.Windows.Forms.Label();
			this.panelExpression = new System.Windows.Forms.Panel();
			this.panelExpressionText = new System.Windows.Forms.Panel();
			this.ruleEditor = new ExpressionEditor();
			this.panelExpressionLabel = new System.Windows.Forms.Panel();
			this.labelExpression = new System.Windows.Forms.Label();
			this.groupBoxFunctions = new System.Windows.Forms.GroupBox();
			this.listBoxFunctions = new RuleFunctionListBox();
			this.groupBoxObjects = new System.Windows.Forms.GroupBox();
			this.cpTreeObjects = new ObjectTree();
			this.panelBody = new System.Windows.Forms.Panel();
			this.splitter = new System.Windows.Forms.Splitter();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.labelRuntimeErrorMessage = new System.Windows.Forms.Label();
			this.textBoxRunetimeErrorMessage = new System.Windows.Forms.TextBox();
			this.panelRuntimeErrorMessage = new System.Windows.Forms.Panel();
			this.panelCompile.SuspendLayout();
			this.panelExpression.SuspendLayout();
			this.panelExpressionText.SuspendLayout();
			this.panelExpressionLabel.SuspendLayout();
			this.groupBoxFunctions.SuspendLayout();
			this.groupBoxObjects.SuspendLayout();
			this.panelBody.SuspendLayout();
			this.panelRuntimeErrorMessage.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelCompile
			// 
			this.panelCompile.BackColor = System.Drawing.SystemColors.Window;
			this.panelCompile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelCompile.Controls.Add(this.linkLabelErrorDetail);
			this.panelCompile.Controls.Add(this.buttonCompile);
			this.panelCompile.Controls.Add(this.labelMessage);
			this.panelCompile.Controls.Add(this.labelStatus);
			this.panelCompile.Controls.Add(this.labelCompileMessage);
			this.panelCompile.Controls.Add(this.labelCompileStatus);
			this.panelCompile.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelCompile.Location = new System.Drawing.Point(0, 370);
			this.panelCompile.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelCompile.Name = "panelCompile";
			this.panelCompile.Size = new System.Drawing.Size(804, 62);
			this.panelCompile.TabIndex = 4;
			// 
			// linkLabelErrorDetail
			// 
			this.linkLabelErrorDetail.Location = new System.Drawing.Point(649, 37);
			this.linkLabelErrorDetail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.linkLabelErrorDetail.Name = "linkLabelErrorDetail";
			this.linkLabelErrorDetail.Size = new System.Drawing.Size(127, 16);
			this.linkLabelErrorDetail.TabIndex = 4;
			this.linkLabelErrorDetail.TabStop = true;
			this.linkLabelErrorDetail.Text = "Click to view detail";
			this.linkLabelErrorDetail.Visible = false;
			// 
			// buttonCompile
			// 
			this.buttonCompile.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonCompile.BackColor = System.Drawing.SystemColors.Window;
			this.buttonCompile.DisabledImage = "";
			this.buttonCompile.Enabled = false;
			this.buttonCompile.Image = "";
			this.buttonCompile.Location = new System.Drawing.Point(702, 2);
			this.buttonCompile.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.buttonCompile.Name = "buttonCompile";
			this.buttonCompile.Size = new System.Drawing.Size(93, 27);
			this.buttonCompile.TabIndex = 2;
			this.buttonCompile.Text = "Compile";
			this.buttonCompile.UseVisualStyleBackColor = false;
			// 
			// labelMessage
			// 
			this.labelMessage.BackColor = System.Drawing.SystemColors.Window;
			this.labelMessage.Location = new System.Drawing.Point(128, 25);
			this.labelMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(520, 32);
			this.labelMessage.TabIndex = 3;
			// 
			// labelStatus
			// 
			this.labelStatus.AutoSize = true;
			this.labelStatus.BackColor = System.Drawing.SystemColors.Window;
			this.labelStatus.Location = new System.Drawing.Point(128, 2);
			this.labelStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(0, 17);
			this.labelStatus.TabIndex = 2;
			// 
			// labelCompileMessage
			// 
			this.labelCompileMessage.AutoSize = true;
			this.labelCompileMessage.BackColor = System.Drawing.SystemColors.Window;
			this.labelCompileMessage.Location = new System.Drawing.Point(12, 25);
			this.labelCompileMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelCompileMessage.Name = "labelCompileMessage";
			this.labelCompileMessage.Size = new System.Drawing.Size(69, 17);
			this.labelCompileMessage.TabIndex = 1;
			this.labelCompileMessage.Text = "Message:";
			// 
			// labelCompileStatus
			// 
			this.labelCompileStatus.AutoSize = true;
			this.labelCompileStatus.BackColor = System.Drawing.SystemColors.Window;
			this.labelCompileStatus.Location = new System.Drawing.Point(12, 2);
			this.labelCompileStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelCompileStatus.Name = "labelCompileStatus";
			this.labelCompileStatus.Size = new System.Drawing.Size(106, 17);
			this.labelCompileStatus.TabIndex = 0;
			this.labelCompileStatus.Text = "Compile Status:";
			// 
			// panelExpression
			// 
			this.panelExpression.BackColor = System.Drawing.SystemColors.Window;
			this.panelExpression.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelExpression.Controls.Add(this.panelExpressionText);
			this.panelExpression.Controls.Add(this.panelExpressionLabel);
			this.panelExpression.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelExpression.Location = new System.Drawing.Point(0, 227);
			this.panelExpression.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelExpression.Name = "panelExpression";
			this.panelExpression.Size = new System.Drawing.Size(804, 143);
			this.panelExpression.TabIndex = 3;
			// 
			// panelExpressionText
			// 
			this.panelExpressionText.BackColor = System.Drawing.SystemColors.Window;
			this.panelExpressionText.Controls.Add(this.ruleEditor);
			this.panelExpressionText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelExpressionText.Location = new System.Drawing.Point(0, 25);
			this.panelExpressionText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelExpressionText.Name = "panelExpressionText";
			this.panelExpressionText.Size = new System.Drawing.Size(800, 114);
			this.panelExpressionText.TabIndex = 4;
			// 
			// ruleEditor
			// 
			this.ruleEditor.AllowSkinning = true;
			this.ruleEditor.ApplyControlFormatting = false;
			this.ruleEditor.AutoScroll = true;
			this.ruleEditor.BackColor = System.Drawing.SystemColors.Window;
			this.ruleEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.helpProvider.SetHelpKeyword(this.ruleEditor, "Expression_Builder.htm");
			this.helpProvider.SetHelpNavigator(this.ruleEditor, System.Windows.Forms.HelpNavigator.Topic);
			this.ruleEditor.IsModified = false;
			this.ruleEditor.Location = new System.Drawing.Point(0, 0);
			this.ruleEditor.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ruleEditor.Multiline = true;
			this.ruleEditor.Name = "ruleEditor";
			this.ruleEditor.ParentOnly = false;
			this.ruleEditor.SelectionStart = 0;
			this.helpProvider.SetShowHelp(this.ruleEditor, true);
			this.ruleEditor.ShowScrollBars = true;
			this.ruleEditor.Size = new System.Drawing.Size(800, 114);
			this.ruleEditor.TabIndex = 0;
			this.ruleEditor.Wordwrap = true;
			// 
			// panelExpressionLabel
			// 
			this.panelExpressionLabel.BackColor = System.Drawing.SystemColors.Window;
			this.panelExpressionLabel.Controls.Add(this.labelExpression);
			this.panelExpressionLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelExpressionLabel.Location = new System.Drawing.Point(0, 0);
			this.panelExpressionLabel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelExpressionLabel.Name = "panelExpressionLabel";
			this.panelExpressionLabel.Size = new System.Drawing.Size(800, 25);
			this.panelExpressionLabel.TabIndex = 3;
			// 
			// labelExpression
			// 
			this.labelExpression.AutoSize = true;
			this.labelExpression.BackColor = System.Drawing.SystemColors.Window;
			this.labelExpression.Location = new System.Drawing.Point(7, 6);
			this.labelExpression.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelExpression.Name = "labelExpression";
			this.labelExpression.Size = new System.Drawing.Size(81, 17);
			this.labelExpression.TabIndex = 1;
			this.labelExpression.Text = "Expression:";
			// 
			// groupBoxFunctions
			// 
			this.groupBoxFunctions.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxFunctions.Controls.Add(this.listBoxFunctions);
			this.groupBoxFunctions.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBoxFunctions.Location = new System.Drawing.Point(0, 0);
			this.groupBoxFunctions.Margin = new System.Windows.Forms.Padding(0);
			this.groupBoxFunctions.Name = "groupBoxFunctions";
			this.groupBoxFunctions.Padding = new System.Windows.Forms.Padding(0);
			this.groupBoxFunctions.Size = new System.Drawing.Size(416, 223);
			this.groupBoxFunctions.TabIndex = 1;
			this.groupBoxFunctions.TabStop = false;
			this.groupBoxFunctions.Text = "Functions:";
			// 
			// listBoxFunctions
			// 
			this.listBoxFunctions.AllowSkinning = true;
			this.listBoxFunctions.ApplyControlFormatting = false;
			this.listBoxFunctions.AutoScroll = true;
			this.listBoxFunctions.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxFunctions.Interpreter = null;
			this.listBoxFunctions.Location = new System.Drawing.Point(5, 18);
			this.listBoxFunctions.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.listBoxFunctions.MruTag = "RecentFunctions";
			this.listBoxFunctions.Name = "listBoxFunctions";
			this.listBoxFunctions.ScalarFunctionsOnly = true;
			this.listBoxFunctions.ShowAggregateFunctions = false;
			this.listBoxFunctions.ShowDetails = false;
			this.listBoxFunctions.Size = new System.Drawing.Size(406, 200);
			this.listBoxFunctions.TabIndex = 1;
			// 
			// groupBoxObjects
			// 
			this.groupBoxObjects.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxObjects.Controls.Add(this.cpTreeObjects);
			this.groupBoxObjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxObjects.Location = new System.Drawing.Point(420, 0);
			this.groupBoxObjects.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupBoxObjects.Name = "groupBoxObjects";
			this.groupBoxObjects.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.groupBoxObjects.Size = new System.Drawing.Size(384, 223);
			this.groupBoxObjects.TabIndex = 2;
			this.groupBoxObjects.TabStop = false;
			this.groupBoxObjects.Text = "Objects";
			// 
			// cpTreeObjects
			// 
			this.cpTreeObjects.BackColor = System.Drawing.SystemColors.Window;
			this.cpTreeObjects.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.cpTreeObjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpTreeObjects.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.cpTreeObjects.HideSelection = false;
			this.cpTreeObjects.Location = new System.Drawing.Point(4, 19);
			this.cpTreeObjects.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cpTreeObjects.MultiSelect = false;
			this.cpTreeObjects.Name = "cpTreeObjects";
			this.cpTreeObjects.NodeOrder = NodeOrder.Default;
			this.cpTreeObjects.PathSeparator = ".";
			this.cpTreeObjects.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.cpTreeObjects.ShowCheckBoxes = false;
			this.cpTreeObjects.ShowChildNodes = true;
			this.cpTreeObjects.ShowDataTypes = true;
			this.cpTreeObjects.ShowElementNode = true;
			this.cpTreeObjects.ShowNodeToolTips = true;
			this.cpTreeObjects.Size = new System.Drawing.Size(376, 200);
			this.cpTreeObjects.Sorted = true;
			this.cpTreeObjects.TabIndex = 1;
			// 
			// panelBody
			// 
			this.panelBody.BackColor = System.Drawing.SystemColors.Window;
			this.panelBody.Controls.Add(this.groupBoxObjects);
			this.panelBody.Controls.Add(this.splitter);
			this.panelBody.Controls.Add(this.groupBoxFunctions);
			this.panelBody.Controls.Add(this.splitter1);
			this.panelBody.Controls.Add(this.panelExpression);
			this.panelBody.Controls.Add(this.panelCompile);
			this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBody.Location = new System.Drawing.Point(0, 0);
			this.panelBody.Margin = new System.Windows.Forms.Padding(0);
			this.panelBody.Name = "panelBody";
			this.panelBody.Size = new System.Drawing.Size(804, 432);
			this.panelBody.TabIndex = 14;
			// 
			// splitter
			// 
			this.splitter.BackColor = System.Drawing.SystemColors.Window;
			this.splitter.Location = new System.Drawing.Point(416, 0);
			this.splitter.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(4, 223);
			this.splitter.TabIndex = 2;
			this.splitter.TabStop = false;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Window;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 223);
			this.splitter1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(804, 4);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// labelRuntimeErrorMessage
			// 
			this.labelRuntimeErrorMessage.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.labelRuntimeErrorMessage.AutoSize = true;
			this.labelRuntimeErrorMessage.BackColor = System.Drawing.SystemColors.Window;
			this.labelRuntimeErrorMessage.Location = new System.Drawing.Point(11, 10);
			this.labelRuntimeErrorMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelRuntimeErrorMessage.Name = "labelRuntimeErrorMessage";
			this.labelRuntimeErrorMessage.Size = new System.Drawing.Size(161, 17);
			this.labelRuntimeErrorMessage.TabIndex = 15;
			this.labelRuntimeErrorMessage.Text = "Runtime Error Message:";
			// 
			// textBoxRunetimeErrorMessage
			// 
			this.textBoxRunetimeErrorMessage.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.textBoxRunetimeErrorMessage.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxRunetimeErrorMessage.Location = new System.Drawing.Point(177, 6);
			this.textBoxRunetimeErrorMessage.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.textBoxRunetimeErrorMessage.Name = "textBoxRunetimeErrorMessage";
			this.textBoxRunetimeErrorMessage.Size = new System.Drawing.Size(607, 22);
			this.textBoxRunetimeErrorMessage.TabIndex = 16;
			this.textBoxRunetimeErrorMessage.TextChanged += new System.EventHandler(this.textBoxRunetimeErrorMessage_TextChanged);
			// 
			// panelRuntimeErrorMessage
			// 
			this.panelRuntimeErrorMessage.BackColor = System.Drawing.SystemColors.Window;
			this.panelRuntimeErrorMessage.Controls.Add(this.textBoxRunetimeErrorMessage);
			this.panelRuntimeErrorMessage.Controls.Add(this.labelRuntimeErrorMessage);
			this.panelRuntimeErrorMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelRuntimeErrorMessage.Location = new System.Drawing.Point(0, 432);
			this.panelRuntimeErrorMessage.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelRuntimeErrorMessage.Name = "panelRuntimeErrorMessage";
			this.panelRuntimeErrorMessage.Size = new System.Drawing.Size(804, 36);
			this.panelRuntimeErrorMessage.TabIndex = 17;
			// 
			// UserControlExpressionBuilder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelBody);
			this.Controls.Add(this.panelRuntimeErrorMessage);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "UserControlExpressionBuilder";
			this.Size = new System.Drawing.Size(804, 468);
			this.panelCompile.ResumeLayout(false);
			this.panelCompile.PerformLayout();
			this.panelExpression.ResumeLayout(false);
			this.panelExpressionText.ResumeLayout(false);
			this.panelExpressionLabel.ResumeLayout(false);
			this.panelExpressionLabel.PerformLayout();
			this.groupBoxFunctions.ResumeLayout(false);
			this.groupBoxObjects.ResumeLayout(false);
			this.panelBody.ResumeLayout(false);
			this.panelRuntimeErrorMessage.ResumeLayout(false);
			this.panelRuntimeErrorMessage.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
