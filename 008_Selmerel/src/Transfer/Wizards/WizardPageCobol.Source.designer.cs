namespace Selmerel.Transfer.Wizards
{
	partial class WizardPageLayoutCobolSource
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.treeView = new Selmerel.WindowsControls.ObjectTree();
			this.cobolUserAttributes = new CobolUserAttributesControl();
			( ( System.ComponentModel.ISupportInitialize )( this.splitContainer1 ) ).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _PanelBuilder
			// 
			this._PanelBuilder.Location = new System.Drawing.Point( 42, 3 );
			// 
			// layoutContainer
			// 
			this.layoutContainer.Size = new System.Drawing.Size( 607, 471 );
			this.layoutContainer.Visible = false;
			// 
			// splitContainer1
			// 
			this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.IsSplitterFixed = false;
			this.splitContainer1.Location = new System.Drawing.Point( 0, 0 );
			this.splitContainer1.Panel1MinSize = 100;
			this.splitContainer1.Panel2MinSize = 100;
			this.splitContainer1.SplitterDistance = 360;
			this.splitContainer1.SplitterIncrement = 10;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer1.Panel1.Controls.Add( this.treeView );
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer1.Size = new System.Drawing.Size( 607, 471 );
			this.splitContainer1.TabIndex = 0;
			// 
			// treeView
			// 
			this.treeView.BackColor = System.Drawing.SystemColors.Window;
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.treeView.HideSelection = false;
			this.treeView.Location = new System.Drawing.Point( 0, 0 );
			this.treeView.MultiSelect = false;
			this.treeView.Name = "treeView";
			this.treeView.NodeOrder = Selmerel.WindowsControls.NodeOrder.None;
			this.treeView.PathSeparator = ".";
			this.treeView.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.treeView.ShowCheckBoxes = false;
			this.treeView.ShowChildNodes = true;
			this.treeView.ShowDataTypes = true;
			this.treeView.ShowElementNode = true;
			this.treeView.Size = new System.Drawing.Size( 260, 471 );
			this.treeView.TabIndex = 8;
			// 
			// cobolUserAttributes
			// 
			this.cobolUserAttributes.AllowSkinning = true;
			this.cobolUserAttributes.ApplyControlFormatting = false;
			this.cobolUserAttributes.AutoScroll = true;
			this.cobolUserAttributes.BackColor = System.Drawing.SystemColors.Window;
			this.cobolUserAttributes.CobolMetaBase = null;
			this.cobolUserAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cobolUserAttributes.Location = new System.Drawing.Point( 0, 0 );
			this.cobolUserAttributes.Name = "cobolUserAttributes";
			this.cobolUserAttributes.Size = new System.Drawing.Size( 343, 471 );
			this.cobolUserAttributes.TabIndex = 0;
			// 
			// WizardPageLayoutCobolSource
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.splitContainer1 );
			this.Name = "WizardPageLayoutCobolSource";
			this.Size = new System.Drawing.Size( 607, 471 );
			this.SizeChanged += new System.EventHandler( this.WizardPageLayoutCobolSource_SizeChanged );
			this.Controls.SetChildIndex( this.splitContainer1, 0 );
			this.Controls.SetChildIndex( this.layoutContainer, 0 );
			this.Controls.SetChildIndex( this._PanelBuilder, 0 );
			this.splitContainer1.Panel1.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.splitContainer1 ) ).EndInit();
			this.splitContainer1.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion
		private System.Windows.Forms.SplitContainer splitContainer1;
		private Selmerel.WindowsControls.ObjectTree treeView;
		private CobolUserAttributesControl cobolUserAttributes;
	}
}
