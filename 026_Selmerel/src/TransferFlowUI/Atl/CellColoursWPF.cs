/*
 * Exposes the dataprep grid cell brushes as static properties, each looked up by key in the
 * running application's resources on every read.
 */
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl;

public static class CellColoursWPF
{
    /// <summary>
    /// FindResource throws when the key is absent, and the cast throws when the resource found is
    /// not a SolidColorBrush.
    /// </summary>
    public static Brush BackgroundColour => (SolidColorBrush)System.Windows.Application.Current.FindResource("AtlCellBackgroundColor");

    public static Brush BorderColour => (SolidColorBrush)System.Windows.Application.Current.FindResource("AtlCellBorderColor");

    public static Brush DefaultColour => (SolidColorBrush)System.Windows.Application.Current.FindResource("AtlCellDefaultColor");

    public static Brush SelectedTextColour => (SolidColorBrush)System.Windows.Application.Current.FindResource("ForegroundText");

    public static Brush NormalTextColour => (SolidColorBrush)System.Windows.Application.Current.FindResource("AtlCellTextColor");
}
