/*
 * Two persistable documents, each wrapping one event object: ListenerDocument holds an
 * EventListener, and SubscriberDocument holds an EventSubscriber plus a FilePath. Each Verify runs
 * the base checks first and then appends the wrapped object's own verification messages to the
 * context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ListenerDocument : PersistableBase
    {
        public EventListener Listener = new EventListener();
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);
            var verificationMessages = Listener.Verify();
            context.Messages.AddRange(verificationMessages);
        }
    }

    public class SubscriberDocument : PersistableBase
    {
        public EventSubscriber Subscriber = new EventSubscriber();
        /// <summary>
        /// Initialized to an empty FilePath, so a new document never starts with a null path.
        /// </summary>
        public FilePath FilePath { get; set; } = new FilePath();
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);
            var verificationMessages = Subscriber.Verify();
            context.Messages.AddRange(verificationMessages);
        }
    }
}
