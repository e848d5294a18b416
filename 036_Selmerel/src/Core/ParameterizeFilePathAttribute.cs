using System.Runtime.CompilerServices;

namespace Selmerel.Core;

/// <summary>
/// Indicates that the property is a file path and should be treated as such, i.e., "address" values should be
/// displayed as a control and inspected for interpolation among other things.
/// </summary>
public class ParameterizeFilePathAttribute : ParameterizeAttribute
{
    /// <summary>
    /// Denotes file types accepted in selection dialog.
    /// </summary>
    public FileType[] FileTypesAllowed { get; set; } = new[] { FileType.All };

    /// <summary>
    /// Indicates that the property is a file path and should be treated as such, i.e., "address" values should be
    /// displayed as a control and inspected for interpolation among other things.
    /// </summary>
    /// <param name="order">Ordering of the properties. Defaults to the order the attribute appears in code.</param>
    public ParameterizeFilePathAttribute([CallerLineNumber] int order = 0):base(order)
    {
        ValueType = ParameterValueType.SourceFile;
    }
}
