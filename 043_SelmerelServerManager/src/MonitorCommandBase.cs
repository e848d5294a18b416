/*
 * A base for server monitor commands; it reads the context control as a data grid, and the grid's
 * Tag as a server proxy.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class MonitorCommandBase : CommandBase
    {
        public MonitorCommandBase()
        {
            Category = "Server Monitor";
        }

        /// <summary>
        /// This is null when the context is not a SelmerelDataGridWpf or when its Tag is not an
        /// ITransferServerProxy.
        /// </summary>
        public ITransferServerProxy ServerProxy => ListenerGrid?.Tag as ITransferServerProxy;

        public SelmerelDataGridWpf ListenerGrid => ContextControl as SelmerelDataGridWpf;
    }
}
