/*
 * Binds an UpdateSubmissionStatusControl to a WorkflowItemDataUpdateSubmission item.
 * OnActionChanged gives the control the item, and CanMoveNext copies the API URL, user name and
 * password back into it and records them as an MRU connection entry. InitializeComponent sets
 * neither the control's Action nor its MruTagName, so the entry's tag is whatever the control
 * carries, and the copy depends on OnActionChanged having supplied an item.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Update Submission", Tooltip = "Update Submission Properties")]
    public class WizardPageUpdateSubmission : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.UpdateSubmissionStatusControl updateSubmissionControl1;

        public WizardPageUpdateSubmission()
        {
            this.InitializeComponent();
        }

        #region WizardPageBase Member


        protected override void OnActionChanged()
        {
            // Other item types leave the control untouched.
            var flowItemData = ItemData as WorkflowItemDataUpdateSubmission;
            if (flowItemData == null)
                return;
            updateSubmissionControl1.Action = this.ItemData as WorkflowItemDataUpdateSubmission;
        }

        #endregion


        /// <summary>
        /// Every read allowed by the base page writes the three fields and calls AddMruInstance
        /// again; it then returns true without further checks.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                var itemData = ItemData as WorkflowItemDataUpdateSubmission;
                if(itemData != null)
                {
                    itemData.ApiUrl = updateSubmissionControl1.Action.ApiUrl;
                    itemData.UserName = updateSubmissionControl1.Action.UserName;
                    itemData.Password = updateSubmissionControl1.Action.Password;
                    
                    // Taken from the item after the copy, so it carries the control's current
                    // values.
                    var webIteminfo = new WebPortalInfo {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };
                    // Stored as XML under the control's MruTagName, with an empty string and two
                    // nulls for the remaining arguments.
                    JaldaLinContext.UserContext.AddMruInstance(updateSubmissionControl1.MruTagName, XmlConverter.ClassObjectToXml(webIteminfo), string.Empty, null, null);
                }
                return true;
            }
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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.updateSubmissionControl1 = new Selmerel.TransferControls.UpdateSubmissionStatusControl();
            this.SuspendLayout();
            // 
            // updateSubmissionControl1
            // 
            this.updateSubmissionControl1.AllowSkinning = true;
            this.updateSubmissionControl1.BackColor = System.Drawing.SystemColors.Window;
            this.updateSubmissionControl1.DesignerContext = null;
            this.updateSubmissionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.updateSubmissionControl1.Location = new System.Drawing.Point(0, 0);
            this.updateSubmissionControl1.Name = "updateSubmissionControl1";
            this.updateSubmissionControl1.Size = new System.Drawing.Size(465, 302);
            this.updateSubmissionControl1.TabIndex = 0;
            this.updateSubmissionControl1.Title = null;
            // 
            // WizardPageUpdateSubmission
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.updateSubmissionControl1);
            this.Name = "WizardPageUpdateSubmission";
            this.Size = new System.Drawing.Size(465, 302);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
