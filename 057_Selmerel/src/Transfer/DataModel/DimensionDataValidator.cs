/*
 * Collects the model entities whose item data is of dimension type and runs a
 * DimensionEntityDataValidator on each in turn; when there are none it writes one informational
 * trace and returns.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataModel
{
    public class DimensionDataValidator(IFlowRuntimeContext context, DataModelIntegrityValidationContext mv)
        : ModelDataValidator(context, mv)
    {

        protected override void PerformValidation()
        {
            var dimensions = Model.Entities.Select(item => Model.GetItemData(item.Name)).Where(item => item.EntityType == DataModelEntityType.Dimension).ToArray();
            if (dimensions.Length == 0)
            {
                WriteTraceItem(Strings.NoDimensionEntitiesWereFoundToValidate, string.Empty, TraceSeverity.Info, null);
                return;
            }

            dimensions.ForEach(dimension =>
            {
                // Each per-dimension validator runs Initialize and then StartTask, and is disposed
                // when its lambda iteration ends.
                using var validator = new DimensionEntityDataValidator(Context, DataModelValidationContext, dimension.DbLayout);

                validator.Initialize();
                validator.StartTask();
            });
        }
    }
}
