using System;
using Selmerel.Transfer.Log;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A profile view that asks the ProfileViewer to show record level detail for a filter.
    /// </summary>
    public interface IProfileViewControl
    {
        event EventHandler<DetailRequestedEventArgs> DetailRequested;
    }

    public class DetailRequestedEventArgs : EventArgs
    {
        public LogFilter Filter { get; set; }
    }
}
