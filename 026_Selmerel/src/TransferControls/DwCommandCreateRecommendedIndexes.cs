/*
 * Builds automatic indexes for the names of the selected actions through the index generator,
 * without verifying the model first. Any exception is shown as a message box instead of being
 * propagated.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class DwCommandCreateRecommendedIndexes : DwCommandModelGeneratorBase
    {
        public DwCommandCreateRecommendedIndexes()
        {
            Descriptor = Localizable.Commands.DatamodelCommandAutoGenerateIndexes;
            IsAsync = true;
        }

        /// <summary>
        /// Enabled only when no action is a self-referencing entity table, a date-time dimension or
        /// an aggregate wizard item. An empty action set yields true, because All holds for no
        /// elements.
        /// </summary>
        public override bool PopupEnabled =>
            Actions.All(act => (act.ItemData as DataModelItemDataEntityTable)?.EntityType != DataModelEntityType.SelfReferencing &&
                               !(act.ItemData is IDateTimeDimension) &&
                               !(act.ItemData is DataModelItemAggregateWizard));

        protected override Task PerformAsync()
        {
            try
            {
                var generator = GetIndexGenerator();
                // A null generator skips index building silently through the null-conditional
                // call.
                generator?.BuildAutoIndexes(SelectedActionNames);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowMessage(e.Message);
            }

            // The work runs synchronously, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
