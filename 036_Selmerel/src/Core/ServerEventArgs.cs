/*
 * Event data wrapping a single ServerEvent value.
 */
using System;

namespace Selmerel.Core
{
    public class ServerEventArgs : EventArgs
    {
        public ServerEvent ServerEvent { get; set; }
    }
}
