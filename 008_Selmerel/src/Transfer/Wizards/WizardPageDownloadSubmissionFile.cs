/*
 * Wizard page for downloading a submission file that binds a DownloadSubmissionFileControl to the
 * matching workflow item. Once the base page allows moving on, it writes the control's portal URL,
 * user name and password back into that item. The connection is then stored as XML in the user's
 * recent-connection list. OnActionChanged must bind the control before CanMoveNext runs, since the
 * getter reads the control's Action without a null check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page for configuring options for  downloading submission files.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Dowload Submission File", Tooltip = "Dowload Submission File Properties")]
    public class WizardPageDownloadSubmissionFile : WizardPageBase
    {
        private IContainer components;
        private DownloadSubmissionFileControl downloadSubmissionFileControlInWizard;

        public WizardPageDownloadSubmissionFile()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnActionChanged()
        {
            // The as-cast means item data of another type leaves the control with whatever Action
            // it already had.
            var itemData = ItemData as WorkflowItemDataDownloadSubmissionFile;
            if (itemData == null)
                return;

            downloadSubmissionFileControlInWizard.Action = itemData;
        }

        /// <inheritdoc />
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                // Because this runs inside a property getter, every evaluation that passes the
                // base check repeats the copy and the MRU update.
                if (ItemData is WorkflowItemDataDownloadSubmissionFile itemData)
                {
                    itemData.ApiUrl = ((IFlowItemDataPortalConnection)downloadSubmissionFileControlInWizard.Action).ApiUrl;
                    itemData.UserName = ((IFlowItemDataPortalConnection)downloadSubmissionFileControlInWizard.Action).UserName;
                    itemData.Password = ((IFlowItemDataPortalConnection)downloadSubmissionFileControlInWizard.Action).Password;

                    var info = new WebPortalInfo
                    {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };

                    // The MRU entry is keyed by the control's MruTagName, and its value is the XML
                    // form of the WebPortalInfo built above.
                    JaldaLinContext.UserContext.AddMruInstance(downloadSubmissionFileControlInWizard.MruTagName,
                                                                XmlConverter.ClassObjectToXml(info),
                                                                string.Empty);
                }

                return true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.downloadSubmissionFileControlInWizard = new DownloadSubmissionFileControl();
            this.SuspendLayout();
            // 
            // downloadSubmissionFileControlInWizard
            // 
            this.downloadSubmissionFileControlInWizard.Action = null;
            this.downloadSubmissionFileControlInWizard.AllowSkinning = true;
            this.downloadSubmissionFileControlInWizard.ApplyControlFormatting = false;
            this.downloadSubmissionFileControlInWizard.DesignerContext = null;
            this.downloadSubmissionFileControlInWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downloadSubmissionFileControlInWizard.Location = new System.Drawing.Point(0, 0);
            this.downloadSubmissionFileControlInWizard.Name = "downloadSubmissionFileControlInWizard";
            this.downloadSubmissionFileControlInWizard.Size = new System.Drawing.Size(529, 302);
            this.downloadSubmissionFileControlInWizard.TabIndex = 0;
            this.downloadSubmissionFileControlInWizard.Title = null;
            // 
            // WizardPageDownloadSubmissionFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.downloadSubmissionFileControlInWizard);
            this.Name = "WizardPageDownloadSubmissionFile";
            this.ResumeLayout(false);
        }
    }
}
