/*
 * Line drawing styles: single, double, dotted or dashed.
 */
namespace Selmerel.TransferControls
{
    public enum LineType
    {
        Single,
        Double,
        Dotted,
        Dashed
    }
}
