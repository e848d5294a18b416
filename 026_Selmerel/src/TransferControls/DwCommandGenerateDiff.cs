/*
 * Produces diff scripts with the "Diff" prefix after a minimal model verification. A failed
 * verification shows the results and stops.
 */
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class DwCommandGenerateDiff : DwCommandModelGeneratorBase
    {
        /// <summary>
        /// Handed to PerformDiffScripts as the script prefix.
        /// </summary>
        const string prefix = "Diff";

        public DwCommandGenerateDiff()
        {
            Descriptor = Localizable.Commands.DatamodelCommandGenerateDiff;
            IsAsync = true;
        }

        /// <summary>
        /// Offered in the popup and enabled whatever the selection.
        /// </summary>
        public override bool PopupEnabled => true;

        public override bool Enabled => true;

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            PerformDiffScripts(prefix);
        }
    }
}
