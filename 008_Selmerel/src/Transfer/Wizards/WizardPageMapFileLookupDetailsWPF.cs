/*
 * File lookup details page. Before the user moves forward, it validates the file path against the
 * file usage and document context. It then builds the lookup layout if none exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Properties16", Title = "File Lookup Details", Tooltip = "Specify file path and reading options for the File Lookup")]
    public class WizardPageMapFileLookupDetailsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FileLookUpControlDetailsWPF);

        public override bool CanMoveNext
        {
            get
            {
                var ctrl = (FileLookUpControlDetailsWPF)editorControl;
                var filePath = (ctrl.CurrentInstance as DataflowItemDataFileLookupMap)?.FilePath;

                // The path and usage come from the editor control. The second tuple element is
                // discarded, so the user sees a fixed message rather than a specific reason.
                var (isValid, _) = SourceFileValidator.ValidateFilePath(ctrl.FilePath, ctrl.FileUsage, DesignerContext.DocumentContext);

                if (!isValid)
                {

                    InfoBoxWPF.Show(Window.GetWindow(this), "File path is not valid or file extension not supported");
                    // An invalid path blocks navigation before any layout work or base check.
                    return false;
                }
                // The layout is built only when it has no fields yet. Revisiting the page with an
                // existing layout leaves it untouched, and RetainOriginal is passed as the build
                // mode.
                if (ItemData is DataflowItemDataFileLookupMap LookupMap && LookupMap.Layout.Fields.Count == 0)
                {
                    LookupMap.BuildLayout(DesignerContext, LayoutBuildingModes.RetainOriginal);
                }

                // The base page's rule decides once the path is valid.
                return base.CanMoveNext;
            }
        }
    }
}
