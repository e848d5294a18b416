/*
 * Two arrow drawing styles for diagram connectors: cross or polygon.
 */
namespace Selmerel.TransferControls
{
    public enum DiagramArrowStyle
    {
        Cross,
        Polygon
    }
}
