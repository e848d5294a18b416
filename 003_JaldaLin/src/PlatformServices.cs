/*
 * Contracts for typed messaging, where recipients register and unregister handlers per message
 * class and Send passes one message, and for checking a permission, with request defaulting to
 * true.
 */
using System;
using System.Threading.Tasks;
using JaldaLin;

namespace JaldaLin
{
    public interface ISelmerelMessaging
    {
        void Register<TMessage>(object recipient, Action<object, TMessage> handler) where TMessage : class;
        void Send<TMessage>(TMessage message) where TMessage : class;
        void Unregister<TMessage>(object recipient) where TMessage : class;
    }

    public interface ISelmerelPermissionService
    {
        Task<bool> CheckPermission(SelmerelPermission permission, bool request = true);
    }
}
