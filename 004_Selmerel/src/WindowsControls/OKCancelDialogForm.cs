/*
 * A base dialog form with a body panel that fills it and a right-to-left flow panel at the bottom.
 * From the right, that panel holds Cancel, OK and a hidden custom button. OK is the AcceptButton
 * and Cancel the CancelButton, so Enter and Escape trigger them. Each click handler closes the
 * form. At run time the constructor picks the window icon by product, and the setters control
 * button visibility, captions, custom image and width, and bottom panel layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for OKCancelDialog.
	/// </summary>
	public class OKCancelDialogForm : BaseForm
	{
		protected BitmapButton bitmapButtonOK;
		protected BitmapButton bitmapButtonCancel;
		protected FlowLayoutPanel panelBotom;
        public Panel panelBody;
		
		protected BitmapButton btnButtonCustom; 


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public OKCancelDialogForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// DesignMode is still false inside a constructor, so LicenseManager.UsageMode is
			// checked as well to skip the icon lookup in the designer. Any product other than the
			// two checked keeps the default icon.
			if (!DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{
				if (JaldaLinContext.Product == Product.Selmerel_Lorlavia)
				{
					Icon = WinFormsIconManager.GetIcon(Localizable.Images.LorlaviaMulti);
				}
				else if(JaldaLinContext.Product == Product.Selmerel_ReportMiner)
				{
					Icon = WinFormsIconManager.GetIcon(Localizable.Images.RMIcon);
				}
			}
		}

		public bool ShowCancel
		{
			get
			{
				return bitmapButtonCancel.Visible;
			}

			set
			{
				bitmapButtonCancel.Visible = value;
			}
		}

		/// <summary>
		/// The custom button starts hidden. It also carries DialogResult.OK, so clicking it ends
		/// the dialog with OK.
		/// </summary>
		public bool ShowCustomButton
		{
			get
			{
				return btnButtonCustom.Visible;
			}

			set
			{
				btnButtonCustom.Visible = value;
			}
		}

		public string OKButtonText 
		{
			set
			{
				bitmapButtonOK.Text = value;
			}
		} 

		public string CustomButtonText 
		{
			set
			{
				btnButtonCustom.Text = value;
			}
		}

		/// <summary>
		/// Applies the same margin to all four sides of the bottom panel.
		/// </summary>
		public int MarginBottom
		{
			set
			{
				this.panelBotom.Margin = new Padding(value);
			}
		}

		public int BottomLocation
		{
			set
			{
				this.panelBotom.Location = new Point(0, value);
			}
		}

		/// <summary>
		/// Uses one named image for both the enabled and the disabled state.
		/// </summary>
		public string CustomButtonImage
		{
			set
			{
				btnButtonCustom.Image = value;
				btnButtonCustom.DisabledImage = value;
			}
		} 

		public int PanelBottomSize 
		{
			set
			{
				// Only the height is taken from the value, and the width is fixed at 371. Because
				// the panel is docked to the bottom, docking layout sets its width anyway.
				panelBotom.Size = new Size(371, value);
			}
		}

		public int CustomButtonWidth 
		{
			set
			{
				btnButtonCustom.Width = value;
			}
		}

		public string CancelButtonText
		{
			set
			{
				bitmapButtonCancel.Text = value;
			}
		} 
	
		/// <summary>
		/// Closes the form, and the button's DialogResult supplies DialogResult.OK. An override
		/// that does not call the base method does not close the form.
		/// </summary>
		protected virtual void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			this.Close(); 
		}

		protected virtual void bitmapButtonCancel_Click(object sender, EventArgs e)
		{
			this.Close(); 
		}

		protected virtual void btnButtonCustom_Click(object sender, EventArgs e)
		{
			this.Close(); 
		}
		
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			bitmapButtonOK.Text = Localizable.Controls.OKCancelDialogForm_bitmapButtonOK_Text;
			bitmapButtonCancel.Text = Localizable.Controls.OKCancelDialogForm_bitmapButtonCancel_Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBotom = new FlowLayoutPanel();
			this.bitmapButtonCancel = new BitmapButton();
			this.bitmapButtonOK = new BitmapButton();
			this.panelBody = new Panel();
			this.btnButtonCustom = new BitmapButton();
			this.panelBotom.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBotom
			// 
			this.panelBotom.BackColor = SystemColors.Window;
			this.panelBotom.Controls.Add(this.bitmapButtonCancel);
			this.panelBotom.Controls.Add(this.bitmapButtonOK);
			this.panelBotom.Controls.Add(this.btnButtonCustom);
			this.panelBotom.Dock = DockStyle.Bottom;
			this.panelBotom.FlowDirection = FlowDirection.RightToLeft;
			this.panelBotom.Location = new Point(0, 105);
			this.panelBotom.Name = "panelBotom";
			this.panelBotom.Size = new Size(278, 23);
			this.panelBotom.TabIndex = 3;
			// 
			// bitmapButtonCancel
			// 
			this.bitmapButtonCancel.BackColor = SystemColors.Window;
			this.bitmapButtonCancel.DialogResult = DialogResult.Cancel;
			this.bitmapButtonCancel.DisabledImage = "";
			this.bitmapButtonCancel.Image = "";
			this.bitmapButtonCancel.ImageAlign = ContentAlignment.MiddleLeft;
			this.bitmapButtonCancel.Location = new Point(205, 0);
			this.bitmapButtonCancel.Margin = new Padding(3, 0, 3, 3);
			this.bitmapButtonCancel.Name = "bitmapButtonCancel";
			this.bitmapButtonCancel.Size = new Size(70, 23);
			this.bitmapButtonCancel.TabIndex = 30;
			this.bitmapButtonCancel.Text = "Cancel";
			this.bitmapButtonCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.bitmapButtonCancel.UseVisualStyleBackColor = false;
			this.bitmapButtonCancel.Click += new EventHandler(this.bitmapButtonCancel_Click);
			// 
			// bitmapButtonOK
			// 
			this.bitmapButtonOK.BackColor = SystemColors.Window;
			this.bitmapButtonOK.DialogResult = DialogResult.OK;
			this.bitmapButtonOK.DisabledImage = "";
			this.bitmapButtonOK.Image = "";
			this.bitmapButtonOK.ImageAlign = ContentAlignment.MiddleLeft;
			this.bitmapButtonOK.Location = new Point(129, 0);
			this.bitmapButtonOK.Margin = new Padding(3, 0, 3, 3);
			this.bitmapButtonOK.Name = "bitmapButtonOK";
			this.bitmapButtonOK.Size = new Size(70, 23);
			this.bitmapButtonOK.TabIndex = 26;
			this.bitmapButtonOK.Text = "OK";
			this.bitmapButtonOK.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.bitmapButtonOK.UseVisualStyleBackColor = false;
			this.bitmapButtonOK.Click += new EventHandler(this.bitmapButtonOK_Click);
			// 
			// panelBody
			// 
			this.panelBody.BackColor = SystemColors.Window;
			this.panelBody.Dock = DockStyle.Fill;
			this.panelBody.Location = new Point(0, 0);
			this.panelBody.Name = "panelBody";
			this.panelBody.Size = new Size(278, 105);
			this.panelBody.TabIndex = 2;
			// 
			// btnButtonCustom
			// 
			this.btnButtonCustom.BackColor = SystemColors.Window;
			this.btnButtonCustom.DialogResult = DialogResult.OK;
			this.btnButtonCustom.DisabledImage = "OKIcon";
			this.btnButtonCustom.Image = "OKIcon";
			this.btnButtonCustom.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnButtonCustom.Location = new Point(53, 0);
			this.btnButtonCustom.Margin = new Padding(3, 0, 3, 3);
			this.btnButtonCustom.Name = "btnButtonCustom";
			this.btnButtonCustom.Size = new Size(70, 23);
			this.btnButtonCustom.TabIndex = 31;
			this.btnButtonCustom.Text = "Custom";
			this.btnButtonCustom.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnButtonCustom.UseVisualStyleBackColor = false;
			this.btnButtonCustom.Visible = false;
			this.btnButtonCustom.Click += new EventHandler(this.btnButtonCustom_Click);
			// 
			// OKCancelDialogForm
			// 
			this.AcceptButton = this.bitmapButtonOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.bitmapButtonCancel;
			this.ClientSize = new Size(278, 128);
			this.Controls.Add(this.panelBody);
			this.Controls.Add(this.panelBotom);
			this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			this.Margin = new Padding(4, 4, 4, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = this.ClientSize;
			this.Name = "OKCancelDialogForm";
			this.helpProvider.SetShowHelp(this, true);
			this.panelBotom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
