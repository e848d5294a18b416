/*
 * Shows a GetPortalUserDetailsControl bound to a WorkflowItemDataGetPortalUserDetails item.
 * OnActionChanged passes the item to the control. CanMoveNext copies the API URL, user name and
 * password back into the item and saves them as an MRU entry under the control's MruTagName. The
 * control's Action starts as null, so the copy relies on OnActionChanged having run with a
 * matching item.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Get Portal User Details", Tooltip = "Get Portal User Details Properties")]
    public class WizardPageGetPortalUserDetails : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.TransferControls.GetPortalUserDetailsControl getPortalUserDetailsControl1;

        public WizardPageGetPortalUserDetails()
        {
            this.InitializeComponent();
        }

        #region WizardPageBase Member


        protected override void OnActionChanged()
        {
            // ItemData of any other type is ignored, and the control keeps its current Action.
            var flowItemData = ItemData as WorkflowItemDataGetPortalUserDetails;
            if (flowItemData == null)
                return;
            getPortalUserDetailsControl1.Action = this.ItemData as WorkflowItemDataGetPortalUserDetails;
        }

        #endregion

        
        /// <summary>
        /// Each read that the base page allows copies the three values and calls AddMruInstance
        /// again, so reading it twice records the connection twice.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                var itemData = ItemData as WorkflowItemDataGetPortalUserDetails;
                if(itemData != null)
                {
                    itemData.ApiUrl = getPortalUserDetailsControl1.Action.ApiUrl;
                    itemData.UserName = getPortalUserDetailsControl1.Action.UserName;
                    itemData.Password = getPortalUserDetailsControl1.Action.Password;
                    
                    // Built from the item's fields after the copy, so it matches what the control
                    // holds.
                    var webIteminfo = new WebPortalInfo {
                        Url = itemData.ApiUrl,
                        UserName = itemData.UserName,
                        Password = itemData.Password
                    };
                    // Serialized to XML and stored under the WebPortalConnection tag set in
                    // InitializeComponent.
                    JaldaLinContext.UserContext.AddMruInstance(getPortalUserDetailsControl1.MruTagName, XmlConverter.ClassObjectToXml(webIteminfo), string.Empty, null, null);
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
            this.getPortalUserDetailsControl1 = new Selmerel.TransferControls.GetPortalUserDetailsControl();
            this.SuspendLayout();
            // 
            // getPortalUserDetailsControl1
            // 
            this.getPortalUserDetailsControl1.Action = null;
            this.getPortalUserDetailsControl1.AllowSkinning = true;
            this.getPortalUserDetailsControl1.ApplyControlFormatting = false;
            this.getPortalUserDetailsControl1.DesignerContext = null;
            this.getPortalUserDetailsControl1.Location = new System.Drawing.Point(0, 3);
            this.getPortalUserDetailsControl1.MruTagName = "WebPortalConnection";
            this.getPortalUserDetailsControl1.Name = "getPortalUserDetailsControl1";
            this.getPortalUserDetailsControl1.Size = new System.Drawing.Size(531, 220);
            this.getPortalUserDetailsControl1.TabIndex = 0;
            this.getPortalUserDetailsControl1.Title = null;
            // 
            // WizardPageGetPortalUserDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.getPortalUserDetailsControl1);
            this.Name = "WizardPageGetPortalUserDetails";
            this.Size = new System.Drawing.Size(541, 225);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
