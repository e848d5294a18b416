/*
 * Lets the user edit a WorkFlowItemDataGetSubmissionDetails item through a
 * GetSubmissionDetailsControl that fills the page. OnActionChanged gives the control the item.
 * CanMoveNext writes the control's API URL, user name and password back into the item, then saves
 * them as an MRU connection entry. Because InitializeComponent leaves the control's Action null,
 * CanMoveNext needs OnActionChanged to have run with an item of that type.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Get Submission Details", Tooltip = "Get Submission Details Properties")]
    public class WizardPageGetSubmissionDetails : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.GetSubmissionDetailsControl getSubmissionDetailsControl1;

        public WizardPageGetSubmissionDetails()
        {
            this.InitializeComponent();
        }

        #region WizardPageBase Member


        protected override void OnActionChanged()
        {
            // Only an item of this type or a subclass reaches the control; otherwise its Action is
            // left as it was.
            var flowItemData = ItemData as WorkFlowItemDataGetSubmissionDetails;
            if (flowItemData == null)
                return;
            getSubmissionDetailsControl1.Action = this.ItemData as WorkFlowItemDataGetSubmissionDetails;
        }

        #endregion


        /// <summary>
        /// The getter copies and records on every read that the base page allows, and then returns
        /// true whatever values were copied.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                var itemData = ItemData as WorkFlowItemDataGetSubmissionDetails;
                if(itemData != null)
                {
                    itemData.ApiUrl = getSubmissionDetailsControl1.Action.ApiUrl;
                    itemData.UserName = getSubmissionDetailsControl1.Action.UserName;
                    itemData.Password = getSubmissionDetailsControl1.Action.Password;
                    
                    var webIteminfo = new WebPortalInfo {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };
                    // The WebPortalInfo is turned into XML and stored under the control's
                    // MruTagName, WebPortalConnection, with an empty string and two nulls as the
                    // remaining arguments.
                    JaldaLinContext.UserContext.AddMruInstance(getSubmissionDetailsControl1.MruTagName, XmlConverter.ClassObjectToXml(webIteminfo), string.Empty, null, null);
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
            this.getSubmissionDetailsControl1 = new Selmerel.TransferControls.GetSubmissionDetailsControl();
            this.SuspendLayout();
            // 
            // getSubmissionDetailsControl1
            // 
            this.getSubmissionDetailsControl1.Action = null;
            this.getSubmissionDetailsControl1.AllowSkinning = true;
            this.getSubmissionDetailsControl1.ApplyControlFormatting = false;
            this.getSubmissionDetailsControl1.DesignerContext = null;
            this.getSubmissionDetailsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.getSubmissionDetailsControl1.Location = new System.Drawing.Point(0, 0);
            this.getSubmissionDetailsControl1.MruTagName = "WebPortalConnection";
            this.getSubmissionDetailsControl1.Name = "getSubmissionDetailsControl1";
            this.getSubmissionDetailsControl1.Size = new System.Drawing.Size(543, 302);
            this.getSubmissionDetailsControl1.TabIndex = 0;
            this.getSubmissionDetailsControl1.Title = null;
            // 
            // WizardPageGetSubmissionDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.getSubmissionDetailsControl1);
            this.Name = "WizardPageGetSubmissionDetails";
            this.Size = new System.Drawing.Size(543, 302);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
