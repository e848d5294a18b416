using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Selmerel.BaseControls;

/// <summary>
/// An interface implemented by the template nodes.
/// These nodes use theme information to determine their label colors.
/// </summary>
public interface IAiTemplateHeaderNode
{
    /// <summary>
    /// Has a setter, so callers may replace the label brush after construction.
    /// </summary>
    Brush LabelBackground { get; set; }
}
