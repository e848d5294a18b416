/*
 * Contract for vector database writers: index lifecycle, per-record writes, and a shared name,
 * options and trace writer.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public abstract class VectorDbWriterBase
{
    public abstract void CreateOrReplaceIndex();

    public abstract void Open();

    public abstract void DeleteAllVectors();

    public abstract void Write(RecordObject record);

    public string Name { get; set; }

    public VectorDbWriterOptions WriterOptions { get; set; }

    public TraceWriter TraceWriter { get; init; }
}
