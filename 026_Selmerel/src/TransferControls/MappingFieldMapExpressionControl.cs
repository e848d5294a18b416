/*
 * Edits an expression field mapping through an expression box bound to the map object's
 * interpreter. RefreshControls loads the interpreter and the text while the base class's _Refresh
 * flag is set. User edits copy the text back, refresh the backing object and raise Changed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;

using Selmerel.Localization;
using Selmerel.WindowsControls;
using CommandBase = Selmerel.IDE.CommandBase;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Summary description for MappingFieldMapExpressionControl.
	/// </summary>
	public class MappingFieldMapExpressionControl : MappingFieldMapControlBase
	{
		/// <summary>
		/// Assumes UiMapObject is a MapUiObjectExpression; another type makes the cast throw.
		/// </summary>
		private MapUiObjectExpression UiMapObjectExpression
		{
			get { return (MapUiObjectExpression)this.UiMapObject; }
		}

		private System.ComponentModel.IContainer components;
		private Selmerel.WindowsControls.ExpressionBox expressionBox1;
		
		#region Constructor & Initialization
		public MappingFieldMapExpressionControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.expressionBox1.ExpressionChanged += ExpressionBox1_ExpressionChanged;
		}

		private void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
		{
			if (_Refresh)
				return;

			// The map object is updated and its backend refreshed before listeners receive
			// Changed, so they see the new expression.
			UiMapObjectExpression.ExpressionText = this.expressionBox1.Text; 
			UiMapObjectExpression.RefreshBackendObject();
			this.RaiseChanged();
		}
		#endregion Constructor & Initialization

		#region Protected Functions

		protected override void RefreshControls()
		{
			_Refresh = true;

			this.expressionBox1.Interpreter = UiMapObjectExpression.Interpreter;
			this.expressionBox1.Text = UiMapObjectExpression.ExpressionText;
			// Applied again on each refresh, overriding the true value set in the designer code.
			this.expressionBox1.ShowChildNodes = false;

			_Refresh = false;
		}
		#endregion Protected Functions

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
        #endregion Dispose

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.expressionBox1 = new Selmerel.WindowsControls.ExpressionBox();
			this.SuspendLayout();
			// 
			// expressionBox1
			// 
			this.expressionBox1.AllowEmptyExpression = false;
			this.expressionBox1.AllowSkinning = true;
			this.expressionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.expressionBox1.ApplyControlFormatting = false;
			this.expressionBox1.AutoScroll = true;
			this.expressionBox1.BackColor = System.Drawing.SystemColors.Window;
			this.expressionBox1.IncludeAggregateFunctions = false;
			this.expressionBox1.IsBoolean = false;
			this.expressionBox1.Location = new System.Drawing.Point(10, 11);
			this.expressionBox1.MultiLine = true;
			this.expressionBox1.Name = "expressionBox1";
			this.expressionBox1.ReturnType = null;
			this.expressionBox1.ShowChildNodes = true;
			this.expressionBox1.Size = new System.Drawing.Size(816, 79);
			this.expressionBox1.TabIndex = 3;
			// 
			// MappingFieldMapExpressionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.expressionBox1);
			this.Name = "MappingFieldMapExpressionControl";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(837, 256);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
