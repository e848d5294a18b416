/*
 * Executes the foreign key scripts once a minimal data model verification succeeds. Otherwise it
 * shows the data model verification results and stops.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class DwCommandApplyForeignKey : DwCommandModelGeneratorBase
    {
        public DwCommandApplyForeignKey()
        {
            Descriptor = Localizable.Commands.DatamodelCommandApplyForeignKey;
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
            // Reached only after verification has passed.
            ExecuteScripts(ScriptType.ForeignKeys);
        }
    }
}
