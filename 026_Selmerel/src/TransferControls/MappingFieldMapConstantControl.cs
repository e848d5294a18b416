/*
 * Edits a constant field mapping. The text box shows the map object's ConstantValue, and each edit
 * is written back to it. The base class's _Refresh flag keeps loading the box separate from user
 * typing, so the two do not feed each other.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;

using Selmerel.Localization;
using Selmerel.WindowsControls;
using CommandBase = Selmerel.IDE.CommandBase;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Summary description for MappingFieldMapConstantControl.
	/// </summary>
	public class MappingFieldMapConstantControl : MappingFieldMapControlBase
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBoxConstant;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Assumes the base class's UiMapObject is a MapUiObjectConstant; another type makes the
		/// cast throw.
		/// </summary>
		private MapUiObjectConstant UiMapObjectConstant
		{
			get { return (MapUiObjectConstant)this.UiMapObject; }
		}
		
		#region Constructor & Initialization
		public MappingFieldMapConstantControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			textBoxConstant.TextChanged += TextBoxConstant_TextChanged;
		}

		private void TextBoxConstant_TextChanged(object sender, EventArgs e)
		{
			if (_Refresh)
				return;
			
			UpdateSource();
		}
		#endregion Constructor & Initialization

		#region Protected Functions

		protected override void RefreshControls()
		{
			_Refresh = true;

			// Raises TextChanged, which returns early because _Refresh is set.
			textBoxConstant.Text = UiMapObjectConstant.ConstantValue;
			
			_Refresh = false;
		}

		private void UpdateSource()
		{
			UiMapObjectConstant.ConstantValue = textBoxConstant.Text;
			// Pushes the new constant to the backing mapping object before listeners are told.
			UiMapObjectConstant.RefreshBackendObject();
			// Keeps the flag set during RaiseChanged so that text changes made by listeners are
			// not written back again.
			_Refresh = true;
			this.RaiseChanged();
			_Refresh = false;
		}
		
		#endregion Protected Functions

		#region Localization
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			label1.Text = Localizable.Controls.labelConstant; 
		}
		#endregion Localization
		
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
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxConstant = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(8, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(177, 17);
			this.label1.TabIndex = 1;
			this.label1.Text = "Constant:";
			// 
			// textBoxConstant
			// 
			this.textBoxConstant.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxConstant.Location = new System.Drawing.Point(191, 3);
			this.textBoxConstant.Name = "textBoxConstant";
			this.textBoxConstant.Size = new System.Drawing.Size(128, 20);
			this.textBoxConstant.TabIndex = 0;
			// 
			// MappingFieldMapConstantControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxConstant);
			this.Name = "MappingFieldMapConstantControl";
			this.Size = new System.Drawing.Size(825, 256);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Component Designer generated code
	}
}
