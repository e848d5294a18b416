/*
 * Reads records from a message queue described by the data source's MqInfo. Open connects and
 * enumerates all messages, peeking them when the context is previewing and receiving them
 * otherwise. Each ReadNextRecord converts the next message through the source meta into a record
 * from the context's cache. It returns null when the messages run out.
 */
using System.Collections;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Oql.Ado;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

internal class MqReader : BaseReader
{
    private readonly DataflowItemDataSourceMq MqInput;
    private IMqConnection Connection;
    private IEnumerator<MqMessage> Messages;

    public MqReader(DataflowItemDataSourceMq mqInput, DataflowRuntimeContext context)
    {
        Context = context;
        MqInput = mqInput;
        Layout = (RecordLayout)mqInput.Layout;
        MqInfo = mqInput.MqInfo;
    }

    public MqInfo MqInfo { get; set; }

    private RecordLayout Layout
    {
        get => base.Layout as RecordLayout;
        set => base.Layout = value;
    }

    public override void Open()
    {
        Connection = MqInfo.CreateConnection();
        
        // Previewing peeks so the messages stay on the queue; a normal run receives them.
        Messages = Context.IsPreviewing ? 
            Connection.PeekAllMessages().GetEnumerator() : 
            Connection.ReceiveAllMessages().GetEnumerator();
    }
    protected override void OnClose() => Connection?.Close();
    protected override void OnTerminate()
    {
        base.Close();
        base.OnTerminate();
    }

    protected override RecordObject ReadNextRecord()
    {
        try
        {
            if (!Messages.MoveNext())
            {
                return null;
            }

            var message = Messages.Current;
            if (message == null) return null;
            
            var record = Context.GetFromCacheOrCreate((CDataObject)MqInput.Meta.ToLorlavia(message));
            return record;
        }
        catch (TransferException ex)
        {
            // Transfer errors during conversion surface as a ReaderException.
            throw new ReaderException(ex.Message, ex);
        }
    }
}
