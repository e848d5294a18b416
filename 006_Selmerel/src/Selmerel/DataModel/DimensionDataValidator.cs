using Selmerel.Core;

namespace Selmerel.DataModel;

/// <summary>
/// Declares only a constructor, so all validation behavior comes from ModelDataValidator.
/// </summary>
public class DimensionDataValidator : ModelDataValidator
{
    public DimensionDataValidator(IDataModelInfo modelInfo, ModelDataValidationOptions options) : base(modelInfo, options)
    {
    }
}
