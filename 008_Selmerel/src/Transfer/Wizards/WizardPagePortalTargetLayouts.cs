/*
 * Hosts a PortalTargetLayoutsControl that fills the page. With no OnActionChanged or CanMoveNext
 * override, the page gives the control no item data and writes nothing back. Navigation is left
 * entirely to WizardPageBase, and the control keeps the null DesignerContext set in
 * InitializeComponent.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Portal Target Layout List", Tooltip = "Portal Target Layout List")]
 
    public class WizardPagePortalTargetLayouts : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.PortalTargetLayoutsControl portalTargetLayoutsControl1;

        public WizardPagePortalTargetLayouts()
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
            this.portalTargetLayoutsControl1 = new Selmerel.TransferControls.PortalTargetLayoutsControl();
            this.SuspendLayout();
            // 
            // portalTargetLayoutsControl1
            // 
            this.portalTargetLayoutsControl1.AllowSkinning = true;
            this.portalTargetLayoutsControl1.BackColor = System.Drawing.SystemColors.Window;
            this.portalTargetLayoutsControl1.DesignerContext = null;
            this.portalTargetLayoutsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portalTargetLayoutsControl1.Location = new System.Drawing.Point(0, 0);
            this.portalTargetLayoutsControl1.Name = "portalTargetLayoutsControl1";
            this.portalTargetLayoutsControl1.Size = new System.Drawing.Size(529, 302);
            this.portalTargetLayoutsControl1.TabIndex = 0;
            this.portalTargetLayoutsControl1.Title = null;
            // 
            // WizardPagePortalTargetLayouts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.portalTargetLayoutsControl1);
            this.Name = "WizardPagePortalTargetLayouts";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
