/*
 * Serves as the base for verifiers. Messages are collected into a dictionary keyed by action name.
 * Every add goes through one lock, so checks run in parallel through ParallelOptions can report at
 * the same time. Parallel work is capped at five and cancelled through the shared token source.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class DocumentVerifier
    {
        public VerificationMessageDictionary Messages { get; } = new();

        private readonly CancellationTokenSource Cancellation;
        private readonly object _Locker = new object();

        protected DocumentVerifier(CancellationTokenSource cancellationTokenSource = null)
        {
            // When no token source is passed, one is created from the application context.
            Cancellation = cancellationTokenSource ?? JaldaLinContext.CreateTaskTokenSource();
        }

        /// <summary>
        /// A new options object is built on each access, but all of them share the same
        /// cancellation token.
        /// </summary>
        protected ParallelOptions ParallelOptions =>
            new()
            {
                CancellationToken = Cancellation.Token,
                MaxDegreeOfParallelism = 5
            };

        public void AddMessage(string action, string messageText, MessageType messageType = MessageType.Error)
        {
            lock (_Locker)
            {
                var list = Get(action);

                list.Add(action, messageText, messageType);
            }
        }

        public void AddError(string action, string formatString, params object[] args)
        {
            // With no arguments the text is used as it stands, so braces in a plain message are
            // not parsed as format items.
            AddMessage(action, args.Length == 0 ? formatString : string.Format(formatString, args), MessageType.Error);
        }

        public void AddWarning(string action, string formatString, params object[] args)
        {
            // The text is always formatted, even when no arguments are given.
            string text = string.Format(formatString, args);
            AddMessage(action, text, MessageType.Warning);
        }

        public void AddMessage(string action, VerificationMessage message)
        {
            lock (_Locker)
            {
                var list = Get(action);

                list.Add(message);
            }
        }

        /// <summary>
        /// Called only inside the lock, which makes the check-then-add sequence atomic. It creates
        /// the list for an action the first time that action is seen.
        /// </summary>
        private VerificationMessageList Get(string action)
        {
            if (!Messages.ContainsKey(action))
            {
                Messages.TryAdd(action, new VerificationMessageList());
            }

            return Messages[action];
        }

        public void AddMessages(string action, IEnumerable<VerificationMessage> messages)
        {
            lock (_Locker)
            {
                var list = Get(action);

                list.AddRange(action, messages);
            }
        }
    }
}
