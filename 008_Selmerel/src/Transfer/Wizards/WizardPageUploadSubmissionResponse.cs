/*
 * Shows an UploadSubmissionResponseControl for a WorkflowItemDataUploadSubmissionResponse item.
 * OnActionChanged binds the item to the control. Once the base page allows it, CanMoveNext copies
 * the control's API URL, user name and password into the item and adds an MRU entry built from
 * them. InitializeComponent sets the control's Action to null and does not set its MruTagName, so
 * CanMoveNext relies on an earlier matching OnActionChanged and on whatever tag the control
 * already has.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Upload Submission Response", Tooltip = "Upload Submission Response Properties")]
    public class WizardPageUploadSubmissionResponse : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.UploadSubmissionResponseControl uploadSubmissionResponseControlInWizard;

        public WizardPageUploadSubmissionResponse()
        {
            this.InitializeComponent();
        }

        #region WizardPageBase Member


        protected override void OnActionChanged()
        {
            var flowItemData = ItemData as WorkflowItemDataUploadSubmissionResponse;
            // A null or differently typed ItemData returns here and keeps the control's current
            // Action.
            if (flowItemData == null)
                return;
            uploadSubmissionResponseControlInWizard.Action = this.ItemData as WorkflowItemDataUploadSubmissionResponse;
        }

        #endregion


        /// <summary>
        /// The getter changes state: each read past the base check overwrites the item's connection
        /// fields and records the connection again.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                var itemData = ItemData as WorkflowItemDataUploadSubmissionResponse;
                if(itemData != null)
                {
                    itemData.ApiUrl = uploadSubmissionResponseControlInWizard.Action.ApiUrl;
                    itemData.UserName = uploadSubmissionResponseControlInWizard.Action.UserName;
                    itemData.Password = uploadSubmissionResponseControlInWizard.Action.Password;
                    
                    // Uses the just-copied item values, so the entry matches the control.
                    var webIteminfo = new WebPortalInfo {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };
                    // XmlConverter turns the WebPortalInfo into XML, which is saved under the
                    // control's MruTagName.
                    JaldaLinContext.UserContext.AddMruInstance(uploadSubmissionResponseControlInWizard.MruTagName, XmlConverter.ClassObjectToXml(webIteminfo), string.Empty, null, null);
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
            this.uploadSubmissionResponseControlInWizard = new Selmerel.TransferControls.UploadSubmissionResponseControl();
            this.SuspendLayout();
            // 
            // uploadSubmissionResponseControlInWizard
            // 
            this.uploadSubmissionResponseControlInWizard.Action = null;
            this.uploadSubmissionResponseControlInWizard.AllowSkinning = true;
            this.uploadSubmissionResponseControlInWizard.ApplyControlFormatting = false;
            this.uploadSubmissionResponseControlInWizard.DesignerContext = null;
            this.uploadSubmissionResponseControlInWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uploadSubmissionResponseControlInWizard.Location = new System.Drawing.Point(0, 0);
            this.uploadSubmissionResponseControlInWizard.Name = "uploadSubmissionResponseControlInWizard";
            this.uploadSubmissionResponseControlInWizard.Size = new System.Drawing.Size(465, 302);
            this.uploadSubmissionResponseControlInWizard.TabIndex = 0;
            this.uploadSubmissionResponseControlInWizard.Title = null;
            // 
            // WizardPageUploadSubmissionResponse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uploadSubmissionResponseControlInWizard);
            this.Name = "WizardPageUploadSubmissionResponse";
            this.Size = new System.Drawing.Size(465, 302);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
