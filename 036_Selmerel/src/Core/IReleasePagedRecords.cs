namespace Selmerel.Core
{
    /// <summary>
    /// Provides an ability to suspend and resume processing of ProcessRecords()
    /// in PagedRecordProcessorBase
    /// </summary>
    public interface IReleasePagedRecords
    {
        /// <summary>
        /// Raised after each page; processing waits until Resume is called.
        /// </summary>
        event EventHandler<EventArgsPagedProcessor> PageProcessed;
        void Resume();
    }
}
