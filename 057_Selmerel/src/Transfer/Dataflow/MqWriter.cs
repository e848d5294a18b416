/*
 * Writes each mapped record to a message queue, taking one connection from a bounded pool per
 * write and returning it afterwards. OnInitialize checks the channel, may create it, and fills the
 * pool, so it must run before Process. OnTerminate cancels waiting writers and closes the pooled
 * connections.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using MSMQ.Messaging;
using Selmerel.Core;
using Selmerel.Localization;

using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

internal class MqWriter : AsyncSetProcessorBase
{
	private readonly BlockingCollection<IMqConnection> ConnectionPool;
	private readonly CancellationTokenSource Cancellation;

	public MqWriter(
		DataflowItemDataDestinationMq itemData, IFlowRuntimeContext context
	) : base(itemData.Name)
    {
	    Context                           = context;
	    ItemData                          = itemData;
	    // Raises the count to at least five: a configured 2 becomes 5, while 8 stays 8; the pool
	    // capacity equals this count.
	    ItemData.MaxParallelConnections   = Math.Max(ItemData.MaxParallelConnections, 5);
	    ConnectionPool                    = new BlockingCollection<IMqConnection>(itemData.MaxParallelConnections);
	    Cancellation                      = context.CancellationTokenSource;
    }

	protected DataflowItemDataDestinationMq ItemData { get; }

	protected override void OnInitialize()
	{
		if (string.IsNullOrEmpty(ItemData.MqInfo.Channel))
			throw new MqException(Localizable.Messages.PleaseProvideChannelName.Text);

		if (ItemData.CreateMQ && !MessageQueue.Exists(ItemData.MqInfo.Channel))
			ItemData.MqInfo.Provider.CreateChannel(ItemData.MqInfo.Channel);

		for (int i = 0; i < ItemData.MaxParallelConnections; i++)
			ConnectionPool.Add(ItemData.MqInfo.CreateConnection());
	}

	public override void Process(IDataflowTask task)
	{
		var obj = task.Mapped;
		Process(obj);
	}

    private void Process(IDataObject obj)
    {
	    IMqConnection connection = null;

	    try
	    {
		    // Blocks until a connection is free or the flow is cancelled; only the first value of
		    // the record is sent, as a string.
		    connection = ConnectionPool.Take(Cancellation.Token);
		    connection.Write(obj.GetValue(0).ToString());
		    RaiseTaskCompleted(obj, false);
	    }
	    catch (OperationCanceledException)
	    {
		    // Done
	    }
	    catch (CPException x)
	    {
		    throw new TransferException(string.Format("Error writing into message queue: {0}", x.Message), x, null);
	    }
	    finally
	    {
		    // A connection that was taken is always put back, even when the write failed.
		    if (connection != null)
			    ConnectionPool.Add(connection, Cancellation.Token);
	    }
    }

	protected override void OnTerminate()
	{
		Cancellation.Cancel();

		foreach (var connection in ConnectionPool)
			connection.Close();

		base.OnTerminate();
	}
}
