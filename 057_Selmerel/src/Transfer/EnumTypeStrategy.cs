/*
 * Offers the values of the parameter's enum type for an enum selector. Members whose field carries
 * EnumDisabledAttribute with IsDisabled set are left out.
 */
using Selmerel.Core;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Selmerel.Transfer;

public class EnumTypeStrategy : IPropertyEditorItemSourceStrategy
{
    public DesignerContext? DesignerContext => null;

    public virtual bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.Enum;
    }

    public virtual IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        var enumType  = parameter.PropertyType;
        var enumValues = System.Enum.GetValues(enumType);

        var filteredValues = new List<object>();
        foreach (var enumValue in enumValues)
        {
            var enumName = System.Enum.GetName(enumType, enumValue);
            // The field is looked up by member name so its attributes can be read; a member
            // without the attribute counts as enabled.
            var fieldInfo = enumType.GetField(enumName);
            
            var isDisabled = fieldInfo?.GetCustomAttribute<EnumDisabledAttribute>()?.IsDisabled ?? false;
            if (!isDisabled)
            {
                filteredValues.Add(enumValue);
            }
        }

        // ToString on an enum value gives its member name, so the sort is alphabetical, not by
        // numeric value.
        return filteredValues.OrderBy(enumValue => enumValue.ToString());
    }
}
