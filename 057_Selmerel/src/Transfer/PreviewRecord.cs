/*
 * Defines a persisted preview row, stored in the PersistedPreviewRecord table, holding record
 * text, meta text and an error flag per preview job, with a filter that selects rows by preview
 * job id.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [PersistableTable("PersistedPreviewRecord")]
    public class PersistedPreviewRecord : PersistableTableBase
    {
        public long PreviewJobId { get; set; }
        public string Record { get; set; }
        public string Meta { get; set; }
        public bool HasError { get; set; }

        public PersistedPreviewRecord() : base()
        {
        }
    }


    public class PersistedPreviewRecordFilter : PersistableFilterBase
    {

        public long PreviewJobId { get; set; }

        public PersistedPreviewRecordFilter() : base()
        { 
        }

    }

}
