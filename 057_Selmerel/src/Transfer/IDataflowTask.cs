using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The per-record state that set processors read and write while a dataflow record is
    /// processed.
    /// </summary>
    public interface IDataflowTask
    {
        /// <summary>
        /// The mapped record after it is transformed with user-defined functions
        /// </summary>
        IDataObject Processed { get; set; }

        /// <summary>
        /// An extended logical record object representing the source record combined with 
        /// any output from a lookup or get processor that is referenced by a map
        /// from the document to this processor.
        /// </summary>
        RecordObject Mapped { get; set; }

        /// <summary>
        /// The index of the mapped items for the source item.
        /// Used by maps with start of $MapGroup.
        /// </summary>
        int MapGroupIndex { get; set;  }

        /// <summary>
        /// The source of the mapped record which is the partial main source record
        /// or the result of a set processor e.g. Get.
        /// </summary>
        IDataObject Source { get; set; }

        /// <summary>
        /// The destination of the mapped record for this set processor 
        /// which is used for the processor output data
        /// </summary>
        RecordObject Destination { get; set; }

        /// <summary>
        /// Used by the processors Sort to map objects etc.
        /// </summary>
        IRuntimeInterpreter Interpreter { get; }

        /// <summary>
        /// The document instance built against the document's map-end meta.
        /// </summary>
        DocumentInstance InboundInstance { get; set; }

        DocumentInstance Instance { get; set; }

        ApiRuntimeContext ApiRuntime { get; set; }
    }
}
