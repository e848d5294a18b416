/*
 * Wizard page for a create-submission workflow item that binds a CreateSubmissionControl to the
 * item. On moving forward, it pulls the portal URL, user name and password from the control back
 * into the item. The same details are then saved as a recent web portal connection for the current
 * user. OnActionChanged has to bind the control first, because CanMoveNext reads its Action
 * without a null check.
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
    /// Represents a wizard page for  configuring options for  creating a submission.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Create Submission", Tooltip = "Create Submission Properties")]
    public class WizardPageCreateSubmission : WizardPageBase
    {
        private IContainer components;
        private CreateSubmissionControl createSubmissionControl1;

        public WizardPageCreateSubmission()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnActionChanged()
        {
            var itemData = ItemData as WorkflowItemDataCreateSubmission;
            if (itemData == null)
                return;

            createSubmissionControl1.Action = itemData;
        }

        /// <inheritdoc />
        public override bool CanMoveNext
        {
            get
            {
                // Base validation gates everything below, so an invalid page updates neither the
                // item nor the recent-connection list.
                if (!base.CanMoveNext)
                    return false;

                if (ItemData is WorkflowItemDataCreateSubmission itemData)
                {
                    // The values are read through IFlowItemDataPortalConnection, so only the
                    // connection members of the bound action are used.
                    itemData.ApiUrl = ((IFlowItemDataPortalConnection)createSubmissionControl1.Action).ApiUrl;
                    itemData.UserName = ((IFlowItemDataPortalConnection)createSubmissionControl1.Action).UserName;
                    itemData.Password = ((IFlowItemDataPortalConnection)createSubmissionControl1.Action).Password;

                    var info = new WebPortalInfo
                    {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };

                    // Each evaluation of the getter adds the XML form of the connection under the
                    // control's MruTagName.
                    JaldaLinContext.UserContext.AddMruInstance(createSubmissionControl1.MruTagName,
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
            this.createSubmissionControl1 = new CreateSubmissionControl();
            this.SuspendLayout();
            // 
            // createSubmissionControl1
            // 
            this.createSubmissionControl1.Action = null;
            this.createSubmissionControl1.AllowSkinning = true;
            this.createSubmissionControl1.ApplyControlFormatting = false;
            this.createSubmissionControl1.DesignerContext = null;
            this.createSubmissionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.createSubmissionControl1.Location = new System.Drawing.Point(0, 0);
            this.createSubmissionControl1.MruTagName = "WebPortalConnection";
            this.createSubmissionControl1.Name = "createSubmissionControl1";
            this.createSubmissionControl1.Size = new System.Drawing.Size(529, 302);
            this.createSubmissionControl1.TabIndex = 0;
            this.createSubmissionControl1.Title = null;
            // 
            // WizardPageCreateSubmission
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.createSubmissionControl1);
            this.Name = "WizardPageCreateSubmission";
            this.ResumeLayout(false);
        }
    }
}
