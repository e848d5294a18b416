/*
 * Turns the record fields of a layout into REST parameter descriptions, one entry per RecordField
 * in field order; other field types are skipped by OfType. Each entry copies name, type, format,
 * description, default value and location, and the field's write permission becomes IsMapAllowed.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public static class ParametersExtension
{
    public static RestParameterPropertiesList RequestParameters(this RecordLayout recordLayout)
    {
        // A layout with no RecordField gives an empty list, not null.
        var paramsList = new RestParameterPropertiesList();
        recordLayout.Fields.OfType<RecordField>()
                    .ForEach(field =>
                             {
                                 var param = new RestParameterProperties
                                 {
                                     Name = field.Name,
                                     DataType = field.DataType,
                                     Format = field.Format,
                                     Description = field.Description,
                                     IsMapAllowed = field.CanWrite,
                                     IsRequired = field.RestParameterRequired,
                                     Value = field.DefaultValue,
                                     ParameterType = field.ParameterType
                                 };

                                 paramsList.Add(param);
                             });
        return paramsList;
    }
}
