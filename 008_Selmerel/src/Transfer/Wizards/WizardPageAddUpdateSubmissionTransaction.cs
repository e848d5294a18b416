/*
 * Wizard page that hosts a single submission-transaction control and binds it to the workflow item
 * being edited. When the user moves on, it copies the portal connection from the control back into
 * that item and records it as a recent connection. OnActionChanged has to bind the control before
 * CanMoveNext reads the control's Action, because the designer code starts Action as null. Item
 * data of any other type is ignored by both members.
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
    /// Represents a wizard page for  configuring options for  adding or updating a submission transaction.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Manage Submission Transaction", Tooltip = "Manage Submission Transaction Properties")]
    public class WizardPageAddUpdateSubmissionTransaction : WizardPageBase
    {
        private IContainer components;
        private AddUpdateSubmissionTransactionControl addUpdateSubmissionTransactionControl1;

        public WizardPageAddUpdateSubmissionTransaction()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnActionChanged()
        {
            var itemData = ItemData as WorkflowItemDataAddUpdateSubmissionTransaction;
            if (itemData == null)
                return;

            addUpdateSubmissionTransactionControl1.Action = itemData;
        }

        /// <inheritdoc />
        public override bool CanMoveNext
        {
            get
            {
                // The base check runs first, so nothing is copied or saved while the page is not
                // valid.
                if (!base.CanMoveNext)
                    return false;

                // The getter has side effects: each time it runs and the base allows moving on,
                // the connection is copied again and the MRU list is updated again.
                if (ItemData is WorkflowItemDataAddUpdateSubmissionTransaction itemData)
                {
                    itemData.ApiUrl = addUpdateSubmissionTransactionControl1.Action.ApiUrl;
                    itemData.UserName = addUpdateSubmissionTransactionControl1.Action.UserName;
                    itemData.Password = addUpdateSubmissionTransactionControl1.Action.Password;

                    var info = new WebPortalInfo
                    {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };

                    // The connection is serialized to XML and stored under the control's
                    // MruTagName, which the designer code sets to WebPortalConnection.
                    JaldaLinContext.UserContext.AddMruInstance(addUpdateSubmissionTransactionControl1.MruTagName,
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
            this.addUpdateSubmissionTransactionControl1 = new AddUpdateSubmissionTransactionControl();
            this.SuspendLayout();
            // 
            // addUpdateSubmissionTransactionControl1
            // 
            this.addUpdateSubmissionTransactionControl1.Action = null;
            this.addUpdateSubmissionTransactionControl1.AllowSkinning = true;
            this.addUpdateSubmissionTransactionControl1.ApplyControlFormatting = false;
            this.addUpdateSubmissionTransactionControl1.DesignerContext = null;
            this.addUpdateSubmissionTransactionControl1.Location = new System.Drawing.Point(4, 4);
            this.addUpdateSubmissionTransactionControl1.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.addUpdateSubmissionTransactionControl1.MruTagName = "WebPortalConnection";
            this.addUpdateSubmissionTransactionControl1.Name = "addUpdateSubmissionTransactionControl1";
            this.addUpdateSubmissionTransactionControl1.Size = new System.Drawing.Size(753, 538);
            this.addUpdateSubmissionTransactionControl1.TabIndex = 0;
            this.addUpdateSubmissionTransactionControl1.Title = null;
            // 
            // WizardPageAddUpdateSubmissionTransaction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.addUpdateSubmissionTransactionControl1);
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "WizardPageAddUpdateSubmissionTransaction";
            this.Size = new System.Drawing.Size(662, 330);
            this.ResumeLayout(false);
        }
    }
}
