/*
 * Wizard page hosting the Parquet source file picker, which may advance only when the base page
 * and the editor control both allow it.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Source Parquet File", Tooltip = "Pick your source file. Click on the Open button to locate the Parquet file you want to use as your source file.")]
    public class WizardPageFileParquetSourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageFileParquetSourceWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The control is fetched before the base check, but it is dereferenced only after
                // the base check passes.
                PageFileParquetSourceWPF ctrl = (editorControl as PageFileParquetSourceWPF);
                if (!base.CanMoveNext)
                    return false;

                // The editor control's own CanMoveNext holds the file-specific validation.
                if (!ctrl.CanMoveNext)
                    return false;

                return true;
            }
        }
    }
}
