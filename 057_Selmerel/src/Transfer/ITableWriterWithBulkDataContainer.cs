namespace Selmerel.Transfer
{
    /// <summary>
    /// Writer that stages records in bulk before loading the final table.
    /// </summary>
    public interface ITableWriterWithBulkDataContainer: IFlowProcessor
    {
        /// <summary>
        /// Writes records based on the AddNewRecords parameter and consumption mode. Data is first loaded to a temporary table
        /// and then loaded to the final table. If records are added while truncating, data is loaded to a temporary table,
        /// existing table is cleared and then data is loaded from the temporary table.
        /// </summary>
        /// <param name="obj">Records to write</param>
        void Write(RecordObject obj);
    }
}
