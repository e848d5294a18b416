/*
 * Page hosting a SapBapiConnectionEditor for a SAP BAPI source: when the action changes, an
 * ItemData implementing IHasDbInfo is handed to the editor, and moving on writes the editor's
 * connection info back into the item's DbInfo.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Infragistics.Win.UltraWinGrid;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
        Title = "SAP BAPI Connection",
        Tooltip = "SAP BAPI Connection")]
    public class WizardPageSapBapiConnection : WizardPageBase
    {
        private SapBapiConnectionEditor BapiConnectionEditor1;

        public WizardPageSapBapiConnection()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            var actionItem = ItemData as IHasDbInfo;
            // Any other ItemData leaves the editor bound to what it had before.
            if (actionItem == null)
            {
                return;
            }

            BapiConnectionEditor1.ItemData = actionItem;
        }

        public override bool CanMoveNext
        {
            get
            {
                var sourceSapBapiActionItem = ItemData as DataflowItemDataSourceSapBapi;

                // Only a DataflowItemDataSourceSapBapi item can move on; for any other item type
                // nothing is written and the move is refused.
                if (sourceSapBapiActionItem != null)
                {
                    sourceSapBapiActionItem.DbInfo = BapiConnectionEditor1.GetBapiConnectInfo();

                    return true;
                }

                return false;
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BapiConnectionEditor1 = new Selmerel.TransferControls.SapBapiConnectionEditor();
            this.SuspendLayout();
            // 
            // BapiConnectionEditor1
            // 
            this.BapiConnectionEditor1.AllowSkinning = true;
            this.BapiConnectionEditor1.ApplyControlFormatting = false;
            this.BapiConnectionEditor1.AutoScroll = true;
            this.BapiConnectionEditor1.DesignerContext = null;
            this.BapiConnectionEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BapiConnectionEditor1.ItemData = null;
            this.BapiConnectionEditor1.Location = new System.Drawing.Point(0, 0);
            this.BapiConnectionEditor1.Name = "BapiConnectionEditor1";
            this.BapiConnectionEditor1.Size = new System.Drawing.Size(775, 510);
            this.BapiConnectionEditor1.TabIndex = 0;
            this.BapiConnectionEditor1.Title = null;
            // 
            // WizardPageSapBapiConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.BapiConnectionEditor1);
            this.Name = "WizardPageSapBapiConnection";
            this.Size = new System.Drawing.Size(790, 520);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
