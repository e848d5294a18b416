/*
 * Processor exposing task monitoring info, a refresh call whose forceUpdate defaults to false, and
 * a Started event.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    public interface ITaskProcessor : IProcessor
    {
        ITaskMonitoringInfo TaskMonitoringInfo { get; }
        void UpdateMonitoringInfo(bool forceUpdate = false);
        event EventHandler<System.EventArgs> Started;
    }
}
