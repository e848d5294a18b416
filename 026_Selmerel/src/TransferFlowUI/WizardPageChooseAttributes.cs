/*
 * Wizard page that lists field names from the tables chosen as related and stores the checked ones
 * in the shared DataModelSetting. Assigning Setting calls RefreshView, which walks the actions of
 * the OLTP data model, keeps those whose Name is in RelatedTables and adds each field of their
 * table layout. Each check change rebuilds RelatedTablesFieldList from the whole list.
 */
using System;
using System.Windows.Forms;

using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
	/// <summary>
	/// Lists the fields of the related tables so they can be checked.
	/// </summary>
	public class WizardPageChooseAttributes : WizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckedListBox attributesList;

        private DataModelSetting DataModelSetting
        {
            // Null when Setting is not a DataModelSetting; the methods below require it to be one.
            get { return Setting as DataModelSetting;}
        }
        public override IWizardSetting Setting
        {
            get
            {
                return base.Setting;
            }
            set
            {
                base.Setting = value;
                RefreshView();
            }
        }

		void RefreshView()
        {
            // Items are re-added unchecked; RelatedTablesFieldList is left as is until the next
            // check change.
            attributesList.Items.Clear();

            // The direct cast throws InvalidCastException if the model is not a FlowDocument.
            FlowDocument model =(FlowDocument)DataModelSetting.OLTPDataModel;
            foreach (FlowDocumentItemAction action in model.Actions)
            {
                if (!DataModelSetting.RelatedTables.Contains(action.Name))
                {
                    continue;
                }
                // Related actions are expected to carry DataModelItemDataEntityTable data;
                // otherwise itemData is null and the field loop throws.
                DataModelItemDataEntityTable itemData = action.ItemData as DataModelItemDataEntityTable;

                foreach (BaseField f in itemData.Layout.Fields)
                {
                    // The same field name in two related tables becomes two items, and both can
                    // end up in RelatedTablesFieldList.
                    attributesList.Items.Add(f.Name);
                }                
            }
        }

		public WizardPageChooseAttributes()
		{
            InitializeComponent();
        }

        private void attributesList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            RefreshUsedAttributesList(e);
        }

        void RefreshUsedAttributesList(ItemCheckEventArgs e)
        {
            DataModelSetting.RelatedTablesFieldList.Clear();
            for (int i = 0; i < attributesList.Items.Count; i++)
            {
                // ItemCheck fires before the new state is applied, so the changing item takes
                // e.NewValue; e.g. with A checked and B being checked, e.Index is 1 and the list
                // becomes A, B.
                CheckState state = i == e.Index ? e.NewValue : attributesList.GetItemCheckState(i);
                // Indeterminate items are not counted as chosen.
                if (state == CheckState.Checked)
                    DataModelSetting.RelatedTablesFieldList.Add((string)attributesList.Items[i]);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.attributesList = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // attributesList
            // 
            this.attributesList.BackColor = System.Drawing.SystemColors.Window;
            this.attributesList.FormattingEnabled = true;
            this.attributesList.Location = new System.Drawing.Point(4, 4);
            this.attributesList.Name = "attributesList";
            this.attributesList.Size = new System.Drawing.Size(279, 319);
            this.attributesList.TabIndex = 0;
            this.attributesList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.attributesList_ItemCheck);
            // 
            // WizardPageChooseAttributes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.attributesList);
            this.Name = "WizardPageChooseAttributes";
            this.Size = new System.Drawing.Size(575, 341);
            this.ResumeLayout(false);

        }
        #endregion
	}
}
