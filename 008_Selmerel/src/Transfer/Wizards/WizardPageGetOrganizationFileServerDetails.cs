/*
 * Shows a GetOrganizationFileServerDetailsControl and keeps it in step with the wizard's item
 * data. OnActionChanged hands the item to the control when ItemData is a
 * WorkflowItemDataGetOrganizationFileServerDetails. CanMoveNext later copies the control's values
 * back into that item and saves the connection as a most-recently-used entry. CanMoveNext reads
 * the control's Action, which InitializeComponent sets to null, so OnActionChanged must have
 * supplied an item first.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Get File Server Details", Tooltip = "Get File Server Details Properties")]
    public class WizardPageGetOrganizationFileServerDetails : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.GetOrganizationFileServerDetailsControl getOrganizationFileServerDetailsControl1;

        public WizardPageGetOrganizationFileServerDetails()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// For any other item type the control keeps its previous Action.
        /// </summary>
        protected override void OnActionChanged()
        {
            var flowItemData = ItemData as WorkflowItemDataGetOrganizationFileServerDetails;
            if (flowItemData == null)
                return;
            getOrganizationFileServerDetailsControl1.Action = this.ItemData as WorkflowItemDataGetOrganizationFileServerDetails;
        }


        /// <summary>
        /// Reading this property has side effects: every read that passes the base check overwrites
        /// seven item fields and calls AddMruInstance again.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                var itemData = ItemData as WorkflowItemDataGetOrganizationFileServerDetails;
                if(itemData != null)
                {
                    itemData.ApiUrl = getOrganizationFileServerDetailsControl1.Action.ApiUrl;
                    itemData.UserName = getOrganizationFileServerDetailsControl1.Action.UserName;
                    itemData.Password = getOrganizationFileServerDetailsControl1.Action.Password;
                    itemData.ServerType = getOrganizationFileServerDetailsControl1.Action.ServerType;
                    itemData.AllowedOperation = getOrganizationFileServerDetailsControl1.Action.AllowedOperation;
                    itemData.OrganizationId = getOrganizationFileServerDetailsControl1.Action.OrganizationId;
					itemData.FileServerDetailId = getOrganizationFileServerDetailsControl1.Action.FileServerDetailId;

					// Built from the item after the copy, so the entry holds the values just taken
					// from the control.
					var webIteminfo = new WebPortalInfo {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };
                    // The entry is stored as XML under the control's MruTagName.
                    // InitializeComponent sets that tag to WebPortalConnection, which the portal
                    // user and submission detail pages also set on their controls.
                    JaldaLinContext.UserContext.AddMruInstance(getOrganizationFileServerDetailsControl1.MruTagName, XmlConverter.ClassObjectToXml(webIteminfo), string.Empty, null, null);
                }
                // Also true when ItemData is another type, in which case nothing is copied or
                // saved.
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
            this.getOrganizationFileServerDetailsControl1 = new Selmerel.TransferControls.GetOrganizationFileServerDetailsControl();
            this.SuspendLayout();
            // 
            // getOrganizationFileServerDetailsControl1
            // 
            this.getOrganizationFileServerDetailsControl1.Action = null;
            this.getOrganizationFileServerDetailsControl1.AllowSkinning = true;
            this.getOrganizationFileServerDetailsControl1.ApplyControlFormatting = false;
            this.getOrganizationFileServerDetailsControl1.AutoScroll = true;
            this.getOrganizationFileServerDetailsControl1.DesignerContext = null;
            this.getOrganizationFileServerDetailsControl1.Location = new System.Drawing.Point(3, 3);
            this.getOrganizationFileServerDetailsControl1.MruTagName = "WebPortalConnection";
            this.getOrganizationFileServerDetailsControl1.Name = "getOrganizationFileServerDetailsControl1";
            this.getOrganizationFileServerDetailsControl1.Size = new System.Drawing.Size(545, 296);
            this.getOrganizationFileServerDetailsControl1.TabIndex = 0;
            this.getOrganizationFileServerDetailsControl1.Title = null;
            // 
            // WizardPageGetOrganizationFileServerDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.getOrganizationFileServerDetailsControl1);
            this.Name = "WizardPageGetOrganizationFileServerDetails";
            this.Size = new System.Drawing.Size(551, 302);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
