/*
 * Base for queue connections. Dispose(true) calls Close, which does nothing unless it is
 * overridden, and the bulk read methods yield empty sequences unless a subclass overrides them.
 */
namespace Selmerel.Core;

internal abstract class MqConnection:DisposableBase, IMqConnection
{
	protected MqConnection()
	{
	}

	protected MqConnection(MqInfo info)
	{
		MqInfo = info;
	}

	private MqInfo MqInfo { get; }

	public abstract object Receive();
	public virtual void Close() { }

	public abstract void Write(object message);
	public abstract object Peek();

	protected override void Dispose(bool disposing)
	{
		if(disposing)
			Close();

		base.Dispose(disposing);
	}

	public virtual IEnumerable<MqMessage> PeekAllMessages()
	{
		yield break;
	}

	public virtual IEnumerable<MqMessage> ReceiveAllMessages()
	{
		yield break;
	}
}
