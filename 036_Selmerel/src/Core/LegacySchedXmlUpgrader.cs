using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace Selmerel.Core;

/// <summary>
/// Upgrades legacy schedule XML before it is deserialized into
/// <see cref="NamedSchedule"/>.
///
/// Bare DateTime literals on schedule and action date nodes are rewritten as
/// DateTimeOffset literals. Empty values, values that already carry an offset
/// or Z designator, values that do not parse and XML that is not well-formed
/// pass through untouched.
/// </summary>
public static class LegacySchedXmlUpgrader
{
    // Element and attribute names that may hold a schedule / action date bound.
    private static readonly HashSet<string> DateTimeNodeNames =
        new(StringComparer.Ordinal)
        {
            "StartTime",
            "Started",
            "NextRunTimer",
        };

    /// <summary>
    /// Returns <paramref name="xml"/> with legacy date literals upgraded.
    /// Returns the input unchanged when nothing needs upgrading.
    /// </summary>
    [return: NotNullIfNotNull(nameof(xml))]
    public static string? Upgrade(string? xml)
    {
        if (string.IsNullOrEmpty(xml)) return xml;

        XDocument document;
        try
        {
            document = XDocument.Parse(xml, LoadOptions.PreserveWhitespace);
        }
        catch (XmlException)
        {
            // Not well-formed XML: hand it back unchanged and let the caller's
            // own error handling deal with the load failure.
            return xml;
        }

        var changed = false;

        // Element text is upgraded only on leaf elements, so a date node with children is left
        // alone; attributes are checked on every element.
        foreach (var element in document.Descendants())
        {
            if (DateTimeNodeNames.Contains(element.Name.LocalName) &&
                !element.HasElements)
            {
                var upgraded = UpgradeBareValue(element.Value);
                if (upgraded != null)
                {
                    element.Value = upgraded;
                    changed = true;
                }
            }

            foreach (var attribute in element.Attributes())
            {
                if (!DateTimeNodeNames.Contains(attribute.Name.LocalName)) continue;
                var upgraded = UpgradeBareValue(attribute.Value);
                if (upgraded == null) continue;
                attribute.Value = upgraded;
                changed = true;
            }
        }

        // Unchanged input is returned as the original string, so its formatting stays exactly as
        // it was.
        return changed ? document.ToString(SaveOptions.DisableFormatting) : xml;
    }

    /// <summary>
    /// True when <paramref name="ex"/> (or one of its inner exceptions) is an
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static bool IsLegacyDateTimeOverflow(Exception ex)
    {
        for (var current = ex; current != null; current = current.InnerException)
        {
            if (current is ArgumentOutOfRangeException) return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a DateTimeOffset literal for a bare DateTime value, or null
    /// when the value should be left untouched.
    /// </summary>
    private static string? UpgradeBareValue(string value)
    {
        if (string.IsNullOrWhiteSpace(value)) return null;
        // A literal that already carries an offset or Z designator is either
        // already upgraded or belongs to a DateTimeOffset value - leave it.
        if (HasOffsetSuffix(value)) return null;
        // AssumeLocal reads a bare literal as local time, which matches the local offset applied
        // below.
        if (!DateTime.TryParse(value, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal, out var parsed))
        {
            return null;
        }

        // Bounds keep their bounds and other values take their local UTC offset.
        var offset = parsed == DateTime.MinValue ? DateTimeOffset.MinValue :
            parsed == DateTime.MaxValue ? DateTimeOffset.MaxValue :
            new DateTimeOffset(parsed, TimeZoneInfo.Local.GetUtcOffset(parsed));
        return XmlConvert.ToString(offset);
    }

    /// <summary>
    /// Detects "Z" or a trailing "+hh:mm" / "-hh:mm", e.g. "2000-01-01T00:00:00+02:00" has '+' six
    /// from the end and ':' three from the end.
    /// </summary>
    private static bool HasOffsetSuffix(string s)
    {
        if (s.EndsWith("Z", StringComparison.Ordinal)) return true;
        if (s.Length < 6) return false;
        var sign = s[^6];
        return (sign == '+' || sign == '-') && s[^3] == ':';
    }
}
