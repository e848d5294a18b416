/*
 * Runs tool methods for a given client and moves each call onto a WPF UI thread when it arrives
 * from another thread. InvokeMethod takes the dispatcher of the selected IDE document when that
 * document is a UserControl, or the application's dispatcher when no document is selected.
 * Dispatcher.Invoke blocks until the base invocation finishes and hands back its result.
 */
using System;
using System.Reflection;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.WindowsControlsWPF
{
    public class McpToolExecuterClient : McpToolExecuterInternal
    {
        private readonly Guid _clientId;
        protected override Guid GetClientId()
        {
            return _clientId;
        }

        /// <summary>
        /// The base gets a session from AiAgentSession.BuildDummySession, and GetClientId reports
        /// the id stored here.
        /// </summary>
        public McpToolExecuterClient(Guid clientId, Assembly[] additionalAssemblies) :
            base(AiAgentSession.BuildDummySession(), additionalAssemblies)
        {
            _clientId = clientId;
        }
        
        protected override object InvokeMethod(McpMethodInfo method, object instance, object[] args)
        {
            object result = null;

            IDocumentWindowContentControl doc = IdeManager.Instance.SelectedDocument;
            // A selected document that is neither a UserControl nor null skips both dispatcher
            // branches and runs on the calling thread.
            if (doc is System.Windows.Controls.UserControl uc && !uc.Dispatcher.CheckAccess())
            {
                result = uc.Dispatcher?.Invoke(() =>
                {
                    return base.InvokeMethod(method, instance, args);
                });
            }
            else if (doc is null && System.Windows.Application.Current?.Dispatcher != null && !System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                result = System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    return base.InvokeMethod(method, instance, args);
                });
            }
            else
            {
                result = base.InvokeMethod(method, instance, args);
            }

            return result;
        }

    }
}
