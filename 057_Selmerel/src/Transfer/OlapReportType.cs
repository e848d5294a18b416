namespace Selmerel.Transfer
{
    /// <summary>
    /// lists the report type to which current olap belongs
    /// </summary>
    public enum OlapReportType
    {
        /// <summary>
        /// Chart shape used to render the OLAP report.
        /// </summary>
        Bar,
        Column,
        Area,
        Line,
        Scatter
    }
}
