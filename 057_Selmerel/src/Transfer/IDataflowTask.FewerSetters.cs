using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    /// <summary>
    /// State of one record as it passes through a dataflow.
    /// </summary>
    public interface IDataflowTask
    {
        RecordObject Destination { get; }
        IRuntimeInterpreter Interpreter { get; }

        IDataObject Source { get; }
        DocumentInstance Instance { get; }

        DocumentInstance InboundInstance { get; set; }	// new instance for dynamic input
        /// <summary>
        /// Set once bounds, the memo table and preprocessing have run.
        /// </summary>
        IDataObject Processed { get; set; }		        // after bounds, memotable, preprocess
        RecordObject Mapped { get; set; }               // mapped object - not yet written
        int MapGroupIndex { get; set; }
        ApiRuntimeContext ApiRuntime { get; set; }
    }
}
