using Selmerel.Core;

namespace Selmerel.DataModel;

/// <summary>
/// Runs the dimension entity checks once for each dimension in the model.
/// </summary>
public class DimensionDataValidator : ModelDataValidator
{
    public DimensionDataValidator(IDataModelInfo modelInfo, ModelDataValidationOptions options) : base(modelInfo, options)
    {
    }

    protected override void PerformValidation()
    {
        // Only entities typed as Dimension are validated; other entity types are skipped. Each
        // dimension gets its own validator, whose traces are passed on as this validator's.
        foreach (var dimension in Model.MetaObjects.Cast<DbMetaObject>().Where(item => item.EntityType == DataModelEntityType.Dimension))
        {
            var validator = new DimensionEntityDataValidator(ModelInfo, Options, dimension);
            validator.TraceWritten += (sender, args) => AddTrace(args.Item);
            validator.Validate();
        }
    }
}
