namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Defines the pattern of data being passed to an Aggregate Transformation
    /// </summary>
    public enum AggregateSortType
    {
        /// <summary>
        /// The data is unsorted and will be grouped by segments in memory.
        /// </summary>
        Unsorted,

        /// <summary>
        /// Data is previously sorted using an external sort or pre-sorted data. The data will be grouped by
        /// segments and transferred into temporary db before aggregation on tha db.
        /// </summary>
        Presorted,

        /// <summary>
        /// Data will be sorted using db and then aggregated on the db.
        /// </summary>
        InplaceSort,
        Ascending,
    }
}
