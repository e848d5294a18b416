/*
 * Report view choices; this is a plain enum, so Both is value 2 and not Chart combined with Grid.
 */
namespace Selmerel.Transfer
{
    public enum ReportViewType
    {
        Chart,
        Grid,
        Both
    }
}
