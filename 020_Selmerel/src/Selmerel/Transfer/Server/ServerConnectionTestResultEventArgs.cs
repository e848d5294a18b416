/*
 * Event data that reports a server connection test: its success, its message text and the server
 * proxy that was tested.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class ServerConnectionTestResultEventArgs : EventArgs
    {
        public bool Success { get; set; }

        public string Messages { get; set; }

        public ITransferServerProxy Server { get; set; }
    }
}
