/*
 * Dataflow step that writes each task's tracked record with an XmlRecordWriter built from the
 * destination's XML layout. The writer is created on the first Process call. A task whose mapped
 * record refers to nothing in slot 0 writes nothing.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class XmlJsonUniqueFileWriterRt(DataflowItemDataDestinationXml file, DataflowRuntimeContext context)
    : FlatFileWriterRt(file, context)
{
    public override void Process(IDataflowTask task)
    {
        if (Writer == null)
            InitalizeWriter();

        Write(task.Mapped);
    }

    protected override IFileWriter GetWriter()
    {
        var layout = (ItemData as DataflowItemDataDestinationXml).Layout;
        return new XmlRecordWriter((XmlLayout)layout, Context);
    }

    private void Write(RecordObject record)
    {
        if (record.IsReferencedNull(0))
            return;

        var trackedRecord = (RecordObject)record.GetReferenced(0);

        Writer.Process(trackedRecord);
    }
}
