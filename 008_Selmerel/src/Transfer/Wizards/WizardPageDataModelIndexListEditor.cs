/*
 * Wraps an index list editor control on a wizard page. On each action change, the page gives it
 * the data model document open in the IDE and the entity table from ItemData.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [Selmerel.Core.PageProperties(ImageName = "DataModelPage", Title = "Data Model Entity Indexes", Tooltip = "Edit the indexes for data model entity")]

    public class WizardPageDataModelIndexListEditor : WizardPageBase
    {
        private System.ComponentModel.IContainer components;
        private DataModelIndexListEditorControl dataModelIndexListEditorControl1;

        public WizardPageDataModelIndexListEditor()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            if (!(ItemData is DataModelItemDataEntityTable action))
                return;

            // The as cast yields null when the selected document's current instance isn't a
            // DataModelDocument. The editor can then receive a null document alongside a valid
            // entity.
            dataModelIndexListEditorControl1.DataModelDoc = IdeManager.Instance.SelectedDocument.CurrentInstance as DataModelDocument;
            dataModelIndexListEditorControl1.CurrentInstance = action;
            var layoutFields = action.Layout.Fields;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dataModelIndexListEditorControl1 = new DataModelIndexListEditorControl();
            SuspendLayout();
            dataModelIndexListEditorControl1.AllowSkinning = true;
            dataModelIndexListEditorControl1.BackColor = SystemColors.Window;
            dataModelIndexListEditorControl1.DesignerContext = null;
            dataModelIndexListEditorControl1.Dock = DockStyle.Fill;
            dataModelIndexListEditorControl1.Location = new Point(0, 0);
            dataModelIndexListEditorControl1.Name = "dataModelIndexListEditorControl1";
            dataModelIndexListEditorControl1.Size = new Size(529, 302);
            dataModelIndexListEditorControl1.TabIndex = 0;
            dataModelIndexListEditorControl1.Title = null;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(dataModelIndexListEditorControl1);
            Name = "WizardPageDataModelIndexListEditor";
            ResumeLayout(false);
        }
    }
}
