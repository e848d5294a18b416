/*
 * Line dash styles: solid, dash-dot-dot, or a custom pattern.
 */
namespace Selmerel.TransferFlowUI
{
    public enum DashStyle
    {
        Solid,
        DashDotDot,
        Custom
    }
}
