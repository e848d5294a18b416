/*
 * Disposable message-queue connection for writing objects and for reading them singly or in bulk
 * by receive or peek.
 */
namespace Selmerel.Core;

public interface IMqConnection : IDisposable
{
    object Receive();

    void Write(object obj);

    object Peek();

    IEnumerable<MqMessage> PeekAllMessages();
    IEnumerable<MqMessage> ReceiveAllMessages();

    void Close();
}
