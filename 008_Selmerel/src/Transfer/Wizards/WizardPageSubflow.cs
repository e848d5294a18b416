/*
 * Wizard page for a subflow step; CanMoveNext blocks until the subflow path names an existing file
 * with the subflow extension.
 */
using System;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Subflow Properties", Tooltip = "Subflow Properties")]
    public class WizardPageSubflow : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get { return typeof(SubflowEditorControl); }
        }

        /// <summary>
        /// Moving on requires an existing subflow file whose extension, taken from the UNC form of
        /// the path, equals "." plus the description of FileTypes.SubFlow. The comparison uses the
        /// context's case-insensitive rule, so an upper-case extension still matches. Any failed
        /// check shows the same message.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                var action = ItemData as DataflowItemDataSubflow;

                var extension = FilePath.GetExtension(((FilePath)action.SubflowFilePath).UncPath);
                if (action is null || !action.SubflowFilePath.FileExists() || !extension.Equals("." + EnumProcessor.GetDescription(typeof(FileTypes), FileTypes.SubFlow), JaldaLinContext.CaseInsensitiveStringComparison))
                {
                    InfoBox.ShowValidation(Selmerel.Localization.Localizable.Messages.PleaseSpecifyAValidSubflowFilePath.Text);
                    return false;
                }

                return true;
            }
        }
    }
}
