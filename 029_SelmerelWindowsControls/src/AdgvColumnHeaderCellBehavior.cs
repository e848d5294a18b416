/*
 * Byte-backed enum of five header cell behaviours, DisabledHidden (0) to SortingFiltering (4).
 */
namespace Selmerel.WindowsControls
{
    public enum AdgvColumnHeaderCellBehavior : byte { DisabledHidden = 0, Disabled = 1, SortingStandartGlyph = 2,
        Sorting = 3, SortingFiltering = 4 }
}
