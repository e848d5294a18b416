using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards {
	/// <summary>
	/// Wizard page for modifying the outbound display layout used for mapping.
	/// </summary>
	[PageProperties(ImageName = "DataModelPage", Title="Layout Modifications", Tooltip="Modify Outbound Display Layout for Mapping")]  
  	public class WizardPageMetaFilterOutbound : WizardPageBase
  	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
    	private MetaFilterControl metaFilterControl1;

  		public WizardPageMetaFilterOutbound()
    	{
      		// This call is required by the Windows Form Designer.
      		InitializeComponent();
    	}

    	/// <inheritdoc />
		protected override void OnActionChanged()
		{
		    // When the item data does not support outbound meta transforms, the filter control is
		    // left untouched and keeps its previous action.
		    if (!(ItemData is ISupportsOutboundMetaTransform))
		    {
        		return;
        	}
		    
        	this.metaFilterControl1.IsInbound = false;
      		// This cast throws if a type supports the outbound transform but is not an
      		// IFlowItemData.
      		this.metaFilterControl1.Action = (IFlowItemData)ItemData;
      	}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.metaFilterControl1 = new MetaFilterControl();
			this.SuspendLayout();
			// 
			// metaFilterControl1
			// 
			this.metaFilterControl1.AllowSkinning = true;
			this.metaFilterControl1.BackColor = System.Drawing.SystemColors.Window;
			this.metaFilterControl1.DesignerContext = null;
			this.metaFilterControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.metaFilterControl1.Location = new System.Drawing.Point(0, 0);
			this.metaFilterControl1.Name = "metaFilterControl1";
			this.metaFilterControl1.Size = new System.Drawing.Size(529, 302);
			this.metaFilterControl1.TabIndex = 0;
			this.metaFilterControl1.Title = null;
			// 
			// WizardPageMetaFilter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.metaFilterControl1);
			this.Name = "WizardPageMetaFilter";
			this.ResumeLayout(false);

		}
		#endregion
  	}
}
