/*
 * Abstract base for message queue providers: stores the channel name and leaves reading, writing,
 * peeking and queue creation to subclasses.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    abstract class MessageQueueProviderBase : Processor, IMessageQueueProvider
    {
        public MessageQueueProviderBase()
        {
        }

        public MessageQueueProviderBase(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; set; }

        public abstract object Read();

        public abstract void Write(object obj);

        public abstract object Peek();

        public abstract void Create();
    }
}
