/*
 * Subclass of DataModelFieldsEditor that adds only its own component container and font
 * auto-scaling; its grid columns, read-only rules and aggregate handling all come from the parent.
 */
namespace Selmerel.Transfer.Wizards
{
    public class DimDataModelFieldsEditor : DataModelFieldsEditor
    {
        private System.ComponentModel.IContainer components = null;

        public DimDataModelFieldsEditor()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
