/*
 * Compares two column definitions: whether they differ, which properties differ, and whether data
 * can be copied from one to the other. IsDifferent and GetPropertyDifferences share the private
 * data type and length checks. GetPropertyDifferences also covers DataType and default values and
 * yields one text per difference. CanCopyDataTo returns a verdict with a localized message.
 * Default values are compared by parsed value for numeric and date types, so equal values written
 * differently match.
 */
namespace Selmerel.Core;

public static class IColumnExtensionMethods
{
    public static bool IsDefaultValueDifferent(this IColumn current, IColumn other)
    {
        // A system-generated other column whose database default is a Postgres nextval( sequence
        // call never counts as having a different default.
        if (other.IsSystemGenerated && other.DBDefaultValue?.StartsWith("nextval(") == true)
        {
            return false;
        }

        switch (current.CoreDbType)
        {
            case CoreDbType.Int16:
            case CoreDbType.Int32:
            case CoreDbType.Int64:
            case CoreDbType.UInt16:
            case CoreDbType.UInt32:
            case CoreDbType.UInt64:
                // All integer kinds are parsed as int, so values outside the int range fail
                // TryParse and fall back to the text comparison. Example: "5" and "05" both parse
                // to 5, so they match.
                if (int.TryParse(current.DBDefaultValue, out var intCurrent) && int.TryParse(other.DBDefaultValue, out var intOther))
                {
                    return intCurrent.CompareTo(intOther) != 0;
                }
                goto default;
            case CoreDbType.Double:
                if (double.TryParse(current.DBDefaultValue, out var doubleCurrent) && double.TryParse(other.DBDefaultValue, out var doubleOther))
                {
                    return doubleCurrent.CompareTo(doubleOther) != 0;
                }
                goto default;
            case CoreDbType.Decimal:
                if (decimal.TryParse(current.DBDefaultValue, out var decimalCurrent) && decimal.TryParse(other.DBDefaultValue, out var decimalOther))
                {
                    return decimalCurrent.CompareTo(decimalOther) != 0;
                }
                goto default;
            case CoreDbType.DateTime:
            case CoreDbType.SmallDateTime:
            case CoreDbType.Timestamp:
            case CoreDbType.TimestampWithoutTimezone:
                // Parsing uses the current culture, as the numeric TryParse calls above do.
                if (DateTime.TryParse(current.DBDefaultValue, out var dateTimeCurrent) && DateTime.TryParse(other.DBDefaultValue, out var dateTimeOther))
                {
                    return dateTimeCurrent.CompareTo(dateTimeOther) != 0;
                }
                goto default;
            default:
                // Text fallback with null treated as empty: null and "" match, while "(0)" and "0"
                // differ.
                return (current.DBDefaultValue ?? String.Empty) != (other.DBDefaultValue ?? String.Empty);
        }
    }

    private static bool IsDataTypeDifferent(this IColumn current, IColumn other)
    {
        // Lower-casing makes the name check case-insensitive and requires both DbDataTypeName
        // values to be non-null.
        var curDbTypeName = current.DbDataTypeName.ToLower();
        var otherDbTypeName = other.DbDataTypeName.ToLower();

        // these two Postgres timestamp types have the same system name and both have no length.
        if (curDbTypeName == "timestamp" && otherDbTypeName == "timestamp without time zone")
        {
            return false;
        }

        return curDbTypeName != otherDbTypeName;
    }

    private static bool IsLengthDifferent(this IColumn current, IColumn other)
    {
        // Lengths are compared only when other's type takes a length, both lengths are positive,
        // and other's type name has no (*) and does not end in (MAX). Example: varchar 50 against
        // 100 differs, while a length of 0 on either side never does.
        return (other.IsLengthAllowed || other.IsLengthRequired) && current.Length > 0 && other.Length > 0 &&
               !other.DbDataTypeName.Contains("(*)") &&
               !other.DbDataTypeName.EndsWith("(MAX)", StringComparison.InvariantCultureIgnoreCase) &&
               current.Length != other.Length;
    }

    public static bool IsDifferent(this IColumn current, IColumn other)
    {
        // Default values and DataType are not part of this test, and nullability is skipped when
        // current is system generated.
        return IsDataTypeDifferent(current, other) ||
               current.IsSystemGenerated != other.IsSystemGenerated ||
               current.IsPrimaryKey != other.IsPrimaryKey ||
               (current.AllowsNull != other.AllowsNull && !current.IsSystemGenerated) ||
               IsLengthDifferent(current, other) ||
               (current.DecimalLength > 0 && other.DecimalLength > 0 && current.DecimalLength != other.DecimalLength);
    }

    public static (bool CanCopy, string Message) CanCopyDataTo(this IColumn current, IColumn target)
    {
        // A changed type name blocks the copy only when current.Type cannot convert to
        // target.Type.
        if (IsDataTypeDifferent(current, target) && current.Type.CanConvertToType(target.Type) == false)
        {
            return (false,
                string.Format(Selmerel.Localization.Localizable.Strings.CannotConvertDataForColumnP0, current.Name));
        }

        // Copying from nullable to non-null is refused unless the target has a non-blank
        // DefaultValue or DBDefaultValue.
        if (current.AllowsNull && !target.AllowsNull && string.IsNullOrWhiteSpace(target.DefaultValue) &&
            string.IsNullOrWhiteSpace(target.DBDefaultValue))
        {
            return (false,
                string.Format(
                    Selmerel.Localization.Localizable.Strings
                        .ColumnP0CannotBeConvertedBecauseTargetDoesNotAllowNull_TargetMustEitherAllowNullsOrContainDefaultValuedefaultConstraint,
                        current.Name
                ));
        }

        // The copy is still allowed but carries a truncation warning, e.g. 100 into 50 gives
        // (true, warning); a length of 0 on either side skips this check.
        if (target.Length < current.Length && target.Length != 0 && current.Length != 0)
        {
            return (true,
                string.Format(
                    Selmerel.Localization.Localizable.Strings.ColumnP0ValuesMayGetTruncatedBecauseTargetLengthIsShorter,
                        current.Name
                ));
        }

        // On success, Message is null.
        return (true, default);
    }

    public static string GetPropertyDifference(this IColumn current, IColumn other)
    {
        return current.GetPropertyDifferences(other).FirstOrDefault(); // cause it stops after finding first difference.
    }

    /// <summary>
    /// Lazy iterator: entries come in the order of the checks below, and only as many checks run as
    /// the caller enumerates.
    /// </summary>
    public static IEnumerable<string> GetPropertyDifferences(this IColumn current, IColumn other)
    {
        if (current.DataType != other.DataType)
        {
            yield return ctf(nameof(IColumn.DataType), current.DataType, other.DataType);
        }

        if (IsDataTypeDifferent(current, other))
        {
            yield return ctf(nameof(IColumn.DbDataTypeName), current.DbDataTypeName, other.DbDataTypeName);
        }

        if (current.IsSystemGenerated != other.IsSystemGenerated)
        {
            yield return ctf(nameof(IColumn.IsSystemGenerated), current.IsSystemGenerated, other.IsSystemGenerated);
        }

        if (current.IsPrimaryKey != other.IsPrimaryKey)
        {
            yield return ctf(nameof(IColumn.IsPrimaryKey), current.IsPrimaryKey, other.IsPrimaryKey);
        }

        // Unlike IsDifferent, this is reported even for system-generated columns.
        if (current.AllowsNull != other.AllowsNull)
        {
            yield return ctf(nameof(IColumn.AllowsNull), current.AllowsNull, other.AllowsNull);
        }

        if (current.IsDefaultValueDifferent(other))
        {
            yield return ctf(nameof(IColumn.DefaultValue), current.DefaultValue, other.DefaultValue);
        }

        if (current.IsLengthDifferent(other))
        {
            yield return ctf(nameof(IColumn.Length), current.Length, other.Length);
        }

        if (current.DecimalLength > 0 && other.DecimalLength > 0 && current.DecimalLength != other.DecimalLength)
        {
            yield return ctf(nameof(IColumn.DecimalLength), current.DecimalLength, other.DecimalLength);
        }
    }

    internal static string ctf(string name, object currentValue, object otherValue)
    {
        // Example: Length with current 100 and other 50 gives "Length(50->100)"; a null value
        // prints as null.
        return $"{name}({otherValue ?? "null"}->{currentValue ?? "null"})";
    }
}
