/*
 * Builds a REST parameter from a MetaElement, copying its name, data type and default value,
 * marking it not required and placing it in the query unless another location is given.
 */
namespace Selmerel.Core;

public static class ExtensionParameterProperties
{
    public static RestParameterProperties ToRestParameterProperty(this MetaElement meta, RestParameterLocationType ptype = RestParameterLocationType.Query)
    {
        return new RestParameterProperties()
        {
            Name = meta.Name,
            DataType = meta.DataType,
            IsRequired = false,
            ParameterType = ptype,
            Value = meta.DefaultValue
        };
    }
}
