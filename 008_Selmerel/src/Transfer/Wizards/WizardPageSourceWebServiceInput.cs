/*
 * Wizard page that puts a web service editor across the whole page. Whenever the page's action
 * changes, it binds the editor to the current layout-bearing dataflow item.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName="MapPage", Title="Web Service Input", 
	Tooltip="Web Service Input Properties")]
    public class WizardPageSourceWebServiceInput : WizardPageBase
    {
        private WebServiceEditorControl webServiceEditor;

        public WizardPageSourceWebServiceInput()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // Other item types are ignored, and the editor keeps its previous action.
            DataflowItemDataWithLayout item = ItemData as DataflowItemDataWithLayout;
            if (item == null)
                return;

            webServiceEditor.Action = item;
        }

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.webServiceEditor = new WebServiceEditorControl();
			this.SuspendLayout();
			// 
			// webServiceEditor
			// 
			this.webServiceEditor.BackColor = System.Drawing.SystemColors.Window;
			this.webServiceEditor.Dock = DockStyle.Fill;
			this.webServiceEditor.Location = new System.Drawing.Point(0, 0);
			this.webServiceEditor.Name = "webServiceEditor";
			this.webServiceEditor.Size = new System.Drawing.Size(529, 302);
			this.webServiceEditor.TabIndex = 0;
			// 
			// WizardPageWebServiceInput
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.webServiceEditor);
			this.Name = "WizardPageWebServiceInput";
			this.ResumeLayout(false);

		}
		#endregion
    }
}
