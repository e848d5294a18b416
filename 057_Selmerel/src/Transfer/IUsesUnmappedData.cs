namespace Selmerel.Transfer
{
    /// <summary>
    /// Actions can support unmapped data by implementing this interface on it.
    /// </summary>
    public interface IUsesUnmappedData
    {
        /// <summary>
        /// Maps the groups and processes them in the task.
        /// </summary>
        void MapAndProcess(MapGroupList groups, IDataflowTask task);
    }
}
