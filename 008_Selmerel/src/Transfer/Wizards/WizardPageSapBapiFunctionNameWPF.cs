/*
 * Wizard page for choosing an SAP BAPI function. Moving forward needs the base checks, a non-blank
 * function name and a successful load of that function.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.Controls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Function Properties", Tooltip = "Select SAP BAPI Function.")]
    public class WizardPageSapBapiFunctionNameWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// Casts directly on each access; ItemData is expected to be a
        /// DataflowItemDataSourceSapBapi.
        /// </summary>
        DataflowItemDataSourceSapBapi SapSource => (DataflowItemDataSourceSapBapi)ItemData;

        protected override Type EditorControlType
        { 
            get { return typeof(SapBapiFunctionNameWPF); }
        }

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                {
                    return false;
                }

                // Whitespace-only names count as missing, so a name of "  " blocks the step.
                if (string.IsNullOrWhiteSpace(SapSource.BapiFunctionName))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.BAPIFunctionMustBeSelected.Text);

                    return false;
                }
                return LoadFunction();
            }
        }

        /// <summary>
        /// Loads the selected function with the argument true. A TransferException is shown and
        /// blocks the step; other exceptions leave the getter.
        /// </summary>
        private bool LoadFunction()
        {
            try
            {
                SapSource.LoadFunction(true);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
            return true;
        }
    }
}
