/*
 * Two region kinds for automatic report layout: Referenced or Table.
 */
namespace Selmerel.TransferControls.TextReport.AutoLayoutAI
{
    public enum AutoLayoutRegionType
    {
        Referenced,
        Table
    }
}
