/*
 * Shows a PortalLoginInfoControl docked to fill the page, and passes it the wizard's item when
 * that item is a DataflowItemDataDestinationSubmission. The page does not override CanMoveNext, so
 * it copies nothing back from the control and leaves the decision to advance to WizardPageBase.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Portal Login Info", Tooltip = "Portal Login Info")]
    public class WizardPagePortalLoginInfo : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.PortalLoginInfoControl portalLoginInfoControl1;

        public WizardPagePortalLoginInfo()
        {
            this.InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // Any other item type returns early, leaving the control's Action as it was.
            var flowItemData = ItemData as DataflowItemDataDestinationSubmission;
            if (flowItemData == null)
                return;
            portalLoginInfoControl1.Action = this.ItemData as DataflowItemDataDestinationSubmission;
        }
        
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
            // base.Dispose runs whether or not there is a container to release.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.portalLoginInfoControl1 = new Selmerel.TransferControls.PortalLoginInfoControl();
            this.SuspendLayout();
            // 
            // portalLoginInfoControl1
            // 
            this.portalLoginInfoControl1.AllowSkinning = true;
            this.portalLoginInfoControl1.BackColor = System.Drawing.SystemColors.Window;
            this.portalLoginInfoControl1.DesignerContext = null;
            this.portalLoginInfoControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portalLoginInfoControl1.Location = new System.Drawing.Point(0, 0);
            this.portalLoginInfoControl1.Name = "portalLoginInfoControl1";
            this.portalLoginInfoControl1.Size = new System.Drawing.Size(529, 302);
            this.portalLoginInfoControl1.TabIndex = 0;
            this.portalLoginInfoControl1.Title = null;
            // 
            // WizardPagePortalLoginInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.portalLoginInfoControl1);
            this.Name = "WizardPagePortalLoginInfo";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
