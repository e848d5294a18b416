namespace Selmerel.Transfer
{
    /// <summary>
    /// A page-break line of a report.
    /// </summary>
    public class PageBreakRange : Range
    {
    }
}
