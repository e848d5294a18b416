/*
 * Event data for a meta move, giving the source and destination object paths.
 */
using System;
using Selmerel.Core;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    internal class MetaMoveArgs : EventArgs
    {
        public ObjectPath Destination;
        public ObjectPath Source;
    }
}
