/*
 * Creates XML record readers for dataflow tasks. Each reader opens the file whose path comes from
 * the first referenced record's PathName field, after that path is mapped to a server path through
 * the context's host.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class XmlReaderSetProcessor : ReaderSetProcessorBase
{
    public XmlReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData)
        : base(context, itemData)
    {
    }

    protected override IReader CreateReader(IDataflowTask task)
    {
        var itemData = (DataflowItemDataSourceXml)ItemData;
        var layout = (XmlLayout)itemData.Layout;
        layout.ReaderOptions.UseParallelReader = false; // disabling parallel reader

        var path = (string)task.Mapped.GetReferenced(0).GetValue(itemData.PathName);
        path = FilePath.ToServer(Context.Host, path);

        XmlRecordReader reader = new XmlRecordReader(layout, path, Context);
        return reader;
    }
}
