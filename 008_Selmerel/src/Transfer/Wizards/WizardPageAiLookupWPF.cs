/*
 * Checks the AI lookup page before the wizard moves forward, in this order: the user is logged in,
 * the inherited checks pass, a lookup file path is given, the path matches the chosen file type,
 * and a change in reader options may lead to a refresh prompt. Path and type failures are thrown
 * as exceptions, so a single catch reports them as errors. A successful move stores a hash of the
 * reader options, and the next attempt compares against it.
 */
using System;


using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "AI Lookup Transformation Properties", Tooltip = "AI Lookup Transformation Properties")]
    public class WizardPageAiLookupWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(AiLookupEditorControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The login check runs first, so a logged-out user sees only this message and the
                // base checks never run.
                if (!JaldaLinContext.IsUserLoggedIn)
                {
                    InfoBoxWPF.ShowMessage(Messages.PleaseLoginToPerformAiTask.Text);
                    return false;
                }

                if (!base.CanMoveNext) return false;

                try
                {
                    var itemData = ItemData as DataflowItemDataAiMatch;

                    if (string.IsNullOrWhiteSpace(itemData.LookupFile.UncPath))
                    {
                        throw new Exception(Messages.PleaseProvideLookupFilePath.Text);
                    }

                    if (!SelectedFileTypeIsCorrect(itemData))
                    {
                        throw new Exception(Messages.PleaseSelectCorrectFileType.Text);
                    }

                    // Blocks the move only when the user turns down the refresh prompt; see
                    // IsResultGridAllowedToRefresh.
                    if (IsResultGridAllowedToRefresh(itemData)) return false;

                    // The hash is saved only on success, so later visits compare against the
                    // options that were in force when the page was last left.
                    itemData.StartHashCode = itemData.ComputeReaderOptionsHash();

                    return true;
                }
                catch (Exception e)
                {
                    InfoBoxWPF.ShowError(this, e);
                    return false;
                }
            }
        }

        private bool SelectedFileTypeIsCorrect(DataflowItemDataAiMatch itemData)
        {
            // An Excel lookup type needs a path whose file type reports IsExcelFile; a delimited
            // type rejects such a path; any other lookup type passes.
            if (itemData.LookupFileType == LookupFileType.Excel &&
                !FilePath.GetFileType(itemData.LookupFile.UncPath).IsExcelFile())
            {
                return false;
            }

            if (itemData.LookupFileType == LookupFileType.Delimited &&
                FilePath.GetFileType(itemData.LookupFile.UncPath).IsExcelFile())
            {
                return false;
            }

            return true;
        }

        private bool IsResultGridAllowedToRefresh(DataflowItemDataAiMatch itemData)
        {
            // Short-circuit order matters: the Yes/No warning appears only if rows are already
            // loaded and the options hash differs from StartHashCode. The method returns true,
            // which blocks navigation, only when the user then answers No. Example: with 3 rows, a
            // changed hash and the answer Yes, it returns false and the move goes ahead.
            return itemData.LookupList.Count > 0 &&
                   !Common.AreEqualHash(itemData.StartHashCode, itemData.ComputeReaderOptionsHash()) &&
                   InfoBoxWPF.ShowWarningYesNo(Messages.DoYouWantToRefresh.Text) == MessageBoxResult.No;
        }
    }
}
