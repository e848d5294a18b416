/*
 * Runs script creation for the data model as an asynchronous command. It does so only after a
 * minimal model verification passes. When that check fails, it shows the data model verification
 * results and creates nothing.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class DwCommandAnalyze : DwCommandModelGeneratorBase
    {
        public DwCommandAnalyze()
        {
            Descriptor = Localizable.Commands.DatamodelCommandAnalyze;
            IsAsync = true;
        }

        /// <summary>
        /// The popup entry is offered when either a single selected action or a multi-selection
        /// exists.
        /// </summary>
        public override bool PopupEnabled => SelectedAction != null || SelectedActions != null;

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            PerformCreateScripts(Localizable.Strings.Create);
        }
    }
}
