using CommunityToolkit.Mvvm.Messaging;

namespace JaldaLin
{
    /// <summary>
    /// Messaging implementation using MAUI's MessagingCenter
    /// </summary>
    public class SelmerelMessagingImplementation : ISelmerelMessaging
    {
        public void Register<TMessage>(object recipient, Action<object, TMessage> handler) where TMessage : class
        {
            // The message type's full name is the channel key, so Send and Unregister must use the
            // same TMessage type.
            MessagingCenter.Subscribe<DummySender, TMessage>(recipient, typeof(TMessage).FullName!, (s,m) => { handler(recipient, m); });
        }

        public void Send<TMessage>(TMessage message) where TMessage : class
        {
            MessagingCenter.Send(_sender, typeof(TMessage).FullName!, message);
        }

        public void Unregister<TMessage>(object recipient) where TMessage : class
        {
            MessagingCenter.Unsubscribe<DummySender, TMessage>(recipient, typeof(TMessage).FullName!);
        }

        private readonly DummySender _sender = new DummySender();

        private class DummySender
        {
        }
    }

    public class SelmerelMessagingImplementation2 : ISelmerelMessaging
    {
        public void Register<TMessage>(object recipient, Action<object, TMessage> handler) where TMessage : class
        {
            // WeakReferenceMessenger holds recipients weakly, so a handler stops firing once its
            // recipient is collected, even without Unregister.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<TMessage>(recipient, (r, m) => { handler(r, m); });
        }

        public void Send<TMessage>(TMessage message) where TMessage : class
        {
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send<TMessage>(message);
        }

        public void Unregister<TMessage>(object recipient) where TMessage : class
        {
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Unregister<TMessage>(recipient);
        }
    }
}
