/*
 * File lookup map page that requires a lookup file type to be chosen before the user can move on.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Properties16", Title = "File Lookup Map Properties", Tooltip = "File Lookup Map Properties")]
    public class WizardPageMapFileLookupWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FileLookupControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                // LookupFileType.Unknown means no type is chosen yet, so the user is held on this
                // page with an error.
                if (((IHasLookUpFileType)ItemData).LookupFileType == LookupFileType.Unknown)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectAFileType.Text);
                    return false;
                }

                // Any chosen type is enough; base.CanMoveNext is never consulted on this page.
                return true;
            }
        }
    }
}
