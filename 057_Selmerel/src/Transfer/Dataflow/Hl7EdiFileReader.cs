/*
 * Reads HL7 files exactly like the base reader, with the default segment reader.
 */
using Selmerel.Edi;

namespace Selmerel.Transfer.Dataflow;

internal class Hl7EdiFileReader : EdiFileReader
{
    public Hl7EdiFileReader(DataflowItemDataEdiFileSource ediSource, IFlowRuntimeContext context)
        : base(ediSource, context) { }
}
