using System;
using Selmerel.Core;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer;

/// <summary>
/// Provides a filtered enumeration type strategy that allows filtering or including specific enum values.
/// </summary>
/// <typeparam name="TEnum">The enum type to apply the strategy for.</typeparam>
public class FilteredEnumTypeStrategy<TEnum> : IPropertyEditorItemSourceStrategy
    where TEnum : Enum
{
    private TEnum[] _valuesToFilterArray;
    private readonly HashSet<TEnum> _valuesToFilter;
    private readonly HashSet<TEnum>? _valuesToInclude;

    /// <summary>
    /// valuesToFilter must not be null. valuesToInclude is optional, and null means every value is
    /// a candidate.
    /// </summary>
    public FilteredEnumTypeStrategy(TEnum[] valuesToFilter, TEnum[]? valuesToInclude = null)
    {
        _valuesToFilterArray = valuesToFilter;
        // HashSet for better performance of contains checks
        _valuesToFilter = new HashSet<TEnum>(_valuesToFilterArray ?? throw new ArgumentNullException(nameof(valuesToFilter)));
        // An empty include array is not the same as null: it produces an empty result.
        _valuesToInclude = valuesToInclude != null
            ? new HashSet<TEnum>(valuesToInclude)
            : null;

    }

    public bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.FilteredEnum;
    }

    /// <summary>
    /// The exclusion filter always wins. For example, include {A, B} with filter {B} yields only A.
    /// </summary>
    public IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        // parameter.PropertyType must be TEnum, or the Cast throws.
        var enums = System.Enum.GetValues(parameter.PropertyType).Cast<TEnum>();

        // Apply filtering for excluded values
        var filteredItems = _valuesToInclude == null
            ? enums.Where(enumValue => !_valuesToFilter.Contains(enumValue))
            : enums.Where(enumValue => _valuesToInclude.Contains(enumValue) && !_valuesToFilter.Contains(enumValue));

        return filteredItems.OrderBy(enumValue => enumValue.ToString());
    }
}
