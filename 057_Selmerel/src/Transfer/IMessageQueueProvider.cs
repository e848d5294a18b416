/*
 * Message queue operations on a settable channel: create, read, write, peek and close, with
 * untyped object payloads.
 */
namespace Selmerel.Transfer
{
    public interface IMessageQueueProvider
    {
        string Channel { get; set; }
        void Create();
        object Read();
        void Write(object obj);
        object Peek();
        void Close();
    }
}
