/*
 * Executes the constraint scripts, which cover indexes and constraints, after a minimal data model
 * verification passes. A failed check shows the verification results instead.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class DwCommandApplyIndexesAndConstraints : DwCommandModelGeneratorBase
    {
        public DwCommandApplyIndexesAndConstraints()
        {
            Descriptor = Localizable.Commands.DatamodelCommandApplyIndexesAndConstraints;
            IsAsync = true;
        }

        /// <summary>
        /// Offered in the popup whatever the selection.
        /// </summary>
        public override bool PopupEnabled => true;

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }
            // Runs only on a verified model.
            ExecuteScripts(ScriptType.Constraints);
        }
    }
}
