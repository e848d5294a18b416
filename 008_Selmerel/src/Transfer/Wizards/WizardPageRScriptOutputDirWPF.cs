/*
 * Script output directory page, hosted in a PageRScriptOutputDirWPF editor, that refuses to move
 * forward until the item's output directory passes validation.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
                    Title = "Script Output Directory",
                    Tooltip = "Script Output Directory")]
    public class WizardPageRScriptOutputDirWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageRScriptOutputDirWPF);

        public override bool CanMoveNext
        {
            get
            {
                // ItemData is cast to DataflowItemDataPyScript, which throws for any other item
                // type. A null, empty or whitespace directory such as "   " shows the
                // must-be-provided error. A path that Common.IsFilePathValid rejects, or that
                // CloudPath reports as a cloud directory, shows the invalid-path error. Only after
                // both checks pass is the base check consulted.
                var directory = ((DataflowItemDataPyScript)ItemData).OutputDirectory;
                if (String.IsNullOrEmpty(directory) || String.IsNullOrWhiteSpace(directory))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.FilePathMustBeProvided.Text);
                    return false;
                }
                if(!Common.IsFilePathValid(directory) || CloudPath.IsCloudDirectory(directory))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.FilePathIsInvalid.Text);
                    return false;
                }

                return base.CanMoveNext;
            }
        }

    }
}
