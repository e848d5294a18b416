/*
 * Produces create scripts with the "Create" prefix through the base command after a minimal model
 * verification passes. Otherwise the verification results are shown and no script is made.
 */
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class DwCommandGenerateCreateScript : DwCommandModelGeneratorBase
    {
        /// <summary>
        /// Handed to PerformCreateScripts as the script prefix.
        /// </summary>
        const string prefix = "Create";


        public DwCommandGenerateCreateScript()
        {
            Descriptor = Localizable.Commands.DatamodelCommandGenerateDDLScript;
            IsAsync = true;
        }

        public override bool PopupEnabled => SelectedAction != null || SelectedActions != null;

        /// <summary>
        /// Enabled at all times, overriding the base command's rule.
        /// </summary>
        public override bool Enabled => true;

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            PerformCreateScripts(prefix);
        }
    }
}
