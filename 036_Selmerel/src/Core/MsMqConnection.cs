using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

internal class MsMqConnection : MqConnection
{
    private readonly MSMQ.Messaging.MessageQueue MessageQueue;
    private readonly TimeSpan Timeout;

    public MsMqConnection(MqInfo info) : base(info)
    {
        var messageQueue = new MSMQ.Messaging.MessageQueue(info.Channel);
        // Bodies are read as XML-serialized strings, so messages with other body types cannot be
        // read as strings here.
        messageQueue.Formatter = new MSMQ.Messaging.XmlMessageFormatter(new[] {typeof(string)});
        MessageQueue = messageQueue;
        // Seconds to milliseconds, for example Timeout 5 gives 5000 ms. A very large Timeout
        // overflows int.
        Timeout = new TimeSpan(0, 0, 0, 0, info.Timeout * 1000);
    }

    public override object Receive()
    {
        try
        {
            // Blocks for up to Timeout and returns the body only, or null.
            return MessageQueue.Receive(Timeout)?.Body;
        }
        catch(MSMQ.Messaging.MessageQueueException ex) when (ex.MessageQueueErrorCode == MSMQ.Messaging.MessageQueueErrorCode.IOTimeout)
        {       // If control reaches this point, it means time is up, so exit out and let retries continue, but no big deal
            // A timeout MessageQueueException is taken here as the timeout running out, so Receive returns
            // null and callers can retry.
            return null;
        }
        catch(Exception ex)
        {
            // Other failures are wrapped so that callers only deal with MqException.
            throw new MqException(ex.Message, ex);
        }
    }

    public override IEnumerable<MqMessage> ReceiveAllMessages()
    {
	    return AllMessages();
    }

    public override IEnumerable<MqMessage> PeekAllMessages()
    {
        return AllMessages(true);
    }

	
    /// <summary>
    /// Reads all the messages in the queue one by one
    /// </summary>
    /// <param name="isPeek">If false, continues to read all messages until no more mesages are available otherwise reads the current message</param>
    /// <returns></returns>
    /// <exception cref="MqException">Exception from Server</exception>
    private IEnumerable<MqMessage> AllMessages(bool isPeek = false)
    {
        if (String.IsNullOrEmpty(MessageQueue.Path))
            throw new MqException(Messages.PleaseProvideChannelName.Text);

        var msgEnumerator = MessageQueue.GetMessageEnumerator2();

        // Stops when no further message arrives within one second, so a queue that keeps filling
        // can keep this loop running.
        while (msgEnumerator.MoveNext(new TimeSpan(0,0,1)))
        {
            // Each message is fetched again by Id, and each fetch gets its own one-second wait.
            if (msgEnumerator.Current is not null)
            {
	            var msg = isPeek ? MessageQueue.PeekById(msgEnumerator.Current.Id, new TimeSpan(0,0,1)) : MessageQueue.ReceiveById(msgEnumerator.Current.Id, new TimeSpan(0,0,1));
                if (msg is not null)
                {
                    // The MSMQ message is disposed once the caller moves past it, so the DTO must
                    // not depend on it afterward.
                    using (msg)
                    {
                        yield return BuildMqMessage(msg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts MSMQ message to a DTO
    /// </summary>
    /// <param name="msg">MSMQ message</param>
    /// <returns>Returns a DTO of MSMQ message</returns>
    private MqMessage BuildMqMessage(MSMQ.Messaging.Message msg)
    {
        // MessageType is never set here.
        return new MqMessage
        {
            Id = msg.Id,
            BodyType = msg.BodyType.ToString(),
            Value = msg.Body?.ToString()
        };
    }
      
    public override object Peek()
    {
        try
        {
            // Returns the whole MSMQ Message, not its body as Receive does, and the message is not
            // removed from the queue.
            return MessageQueue.Peek(Timeout);
        }
        catch(MSMQ.Messaging.MessageQueueException)
        {       // If control reaches this point, it means time is up, so exit out and let retries continue, but no big deal
            return null;
        }
        catch(Exception ex)
        {
            throw new MqException(ex.Message, ex);
        }
    }

    public override void Write(object message)
    {
	    try {
		    MessageQueue.Send(message);
	    } catch(Exception ex) {
		    throw new MqException(ex.Message, ex);
	    }
    }
	
    public override void Close()
    {
	    try {
		    // Close may throw; this surfaces through Dispose as an MqException.
		    MessageQueue?.Close();
	    } catch(Exception ex) {
		    throw new MqException(ex.Message, ex);
	    }
    }
}
