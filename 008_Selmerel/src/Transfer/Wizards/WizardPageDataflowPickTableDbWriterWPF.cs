/*
 * Table picking page for a database writer. Forward navigation requires both the base page and the
 * editor control to agree.
 */
using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "PickTablePage", Title = "Pick Table", Tooltip = "Pick table.")]
    public class WizardPageDataflowPickTableDbWriterWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DataflowPickTableDbWriterWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The base check runs first, so the editor is not asked when the base page already
                // refuses.
                if (!base.CanMoveNext)
                    return false;

                // The editor's own CanMoveNext is the second gate; editorControl must be a
                // DataflowPickTableDbWriterWPF.
                if (!(editorControl as DataflowPickTableDbWriterWPF).CanMoveNext)
                    return false;

                return true;
            }
        }
    }
}
