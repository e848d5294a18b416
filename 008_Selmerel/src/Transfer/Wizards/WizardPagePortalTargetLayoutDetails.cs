/*
 * Hosts a PortalTargetLayoutDetailsControl docked to fill the page. The page overrides neither
 * OnActionChanged nor CanMoveNext, so it passes no item to the control and copies nothing back.
 * The control's DesignerContext is set to null in InitializeComponent and is not reassigned in
 * this class.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Portal Target Layout", Tooltip = "Portal Target Layout Details")]
 
    public class WizardPagePortalTargetLayoutDetails : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.PortalTargetLayoutDetailsControl portalTargetLayoutDetailsControl1;

        public WizardPagePortalTargetLayoutDetails()
        {
            this.InitializeComponent();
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
            // Runs after the container check in every case, so the base page always gets its own
            // cleanup.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.portalTargetLayoutDetailsControl1 = new Selmerel.TransferControls.PortalTargetLayoutDetailsControl();
            this.SuspendLayout();
            // 
            // portalTargetLayoutDetailsControl1
            // 
            this.portalTargetLayoutDetailsControl1.AllowSkinning = true;
            this.portalTargetLayoutDetailsControl1.BackColor = System.Drawing.SystemColors.Window;
            this.portalTargetLayoutDetailsControl1.DesignerContext = null;
            this.portalTargetLayoutDetailsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portalTargetLayoutDetailsControl1.Location = new System.Drawing.Point(0, 0);
            this.portalTargetLayoutDetailsControl1.Name = "portalTargetLayoutDetailsControl1";
            this.portalTargetLayoutDetailsControl1.Size = new System.Drawing.Size(529, 302);
            this.portalTargetLayoutDetailsControl1.TabIndex = 0;
            this.portalTargetLayoutDetailsControl1.Title = null;
            // 
            // WizardPagePortalTargetLayoutDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.portalTargetLayoutDetailsControl1);
            this.Name = "WizardPagePortalTargetLayoutDetails";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
