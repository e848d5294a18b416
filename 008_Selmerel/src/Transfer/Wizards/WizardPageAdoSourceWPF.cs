/*
 * Wizard page that hosts the ADO.Net source editor. When the user moves forward, it rebuilds the
 * source item's layout from the current settings.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "SqlPage", Title = "ADO.Net Collection", Tooltip = "ADO.Net collection information")]
    public class WizardPageAdoSourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(AdoSourceEditControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The base page's checks run first; if they fail, no layout build is attempted.
                if (!base.CanMoveNext)
                    return false;

                // A TransferException from BuildLayout is shown in an error box, but the getter
                // still returns true, so the user may move on. Other exception types are not
                // caught here.
                try
                {
                    (ItemData as DataflowItemDataSourceAdo).BuildLayout();
                }
                catch (TransferException tre)
                {
                    InfoBoxWPF.ShowError(this, tre);
                }

                return true;
            }
        }
    }
}
