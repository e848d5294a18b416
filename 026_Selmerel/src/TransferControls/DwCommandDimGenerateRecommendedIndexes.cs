/*
 * Recomputes the model's automatic indexes through the index generator after a minimal model
 * verification passes. A failed verification shows the verification results. Any exception from
 * the update appears as a plain message.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class DwCommandDimGenerateRecommendedIndexes : DwCommandModelGeneratorBase
    {
        public DwCommandDimGenerateRecommendedIndexes()
        {
            Descriptor = Localizable.Commands.DatamodelCommandAutoGenerateIndexes;
            IsAsync = true;

        }

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            try
            {
                var generator = GetIndexGenerator();
                // Unlike the selection-based index command, this update receives no action names.
                generator.UpdateAutoIndexes();
            }
            catch (Exception e)
            {
                InfoBoxWPF.Show(e.Message);
            }
        }
    }
}
