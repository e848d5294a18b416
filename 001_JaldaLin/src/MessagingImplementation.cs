/*
 * Adapts ISelmerelMessaging to the toolkit's shared WeakReferenceMessenger.Default, which holds
 * recipients weakly; AppInit registers the second class. The first class sends and registers on a
 * channel named by the message type's full name, the second on the default channel, so neither
 * sees the other's messages.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace JaldaLin
{
    /// <summary>
    /// Messaging implementation on channels, as MAUI's MessagingCenter had (MessagingCenter is no
    /// longer public in MAUI 10): the toolkit's weak-reference messenger with a channel token.
    /// </summary>
    public class SelmerelMessagingImplementation : ISelmerelMessaging
    {
        public void Register<TMessage>(object recipient, Action<object, TMessage> handler) where TMessage : class
        {
            // The handler receives the recipient captured here, which is the same object the
            // messenger passes; registering one recipient twice for a type and token throws in the
            // toolkit.
            WeakReferenceMessenger.Default.Register<object, TMessage, string>(recipient, typeof(TMessage).FullName!, (r, m) => { handler(recipient, m); });
        }

        public void Send<TMessage>(TMessage message) where TMessage : class
        {
            WeakReferenceMessenger.Default.Send(message, typeof(TMessage).FullName!);
        }

        public void Unregister<TMessage>(object recipient) where TMessage : class
        {
            WeakReferenceMessenger.Default.Unregister<TMessage, string>(recipient, typeof(TMessage).FullName!);
        }
    }

    public class SelmerelMessagingImplementation2 : ISelmerelMessaging
    {
        public void Register<TMessage>(object recipient, Action<object, TMessage> handler) where TMessage : class
        {
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<TMessage>(recipient, (r, m) => { handler(r, m); });
        }

        public void Send<TMessage>(TMessage message) where TMessage : class
        {
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send<TMessage>(message);
        }

        public void Unregister<TMessage>(object recipient) where TMessage : class
        {
            // Removes only this recipient's default-channel registration for TMessage.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Unregister<TMessage>(recipient);
        }
    }
}
