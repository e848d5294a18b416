using System;
using System.Windows.Forms;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Wizard page that fills itself with one flow item editor, of the type EditorControlType names.
    /// </summary>
    public abstract class WizardPageFlowBase : WizardPageBase
    {
        protected Control editorControl;

        public WizardPageFlowBase()
        {
            // Runs in the base constructor, so an overriding EditorControlType must not rely on
            // fields of the derived class.
            editorControl = (Control)Activator.CreateInstance(EditorControlType);
            editorControl.Dock = DockStyle.Fill;
            editorControl.Name = "editorControl";
            editorControl.TabIndex = 0;
            Controls.Add(editorControl);
        }

        protected virtual Type EditorControlType => typeof(BaseDataFlowItemEditorControl);

        protected override void OnActionChanged()
        {
            if (!(ItemData is IFlowItemData itemData) || !(editorControl is IFlowItemDataEditorControl editor))
                return;

            editor.DesignerContext = DesignerContext;
            editor.Action = itemData;
        }
    }
}
