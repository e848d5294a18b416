/*
 * Disposable flow engine processor with a file path that raises Ended, JobTerminating and
 * VerificationFailed events. UpdateMonitoringInfo updates monitoring info and takes an optional
 * force flag.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IFlowEngine : IProcessor, IDisposable
    {
		string FilePath { get; set; }

		event EventHandler<FlowEngineEventArgs> Ended;

        event EventHandler<FlowEngineEventArgs> JobTerminating;

        event EventHandler<FlowEngineEventArgs> VerificationFailed;

		void UpdateMonitoringInfo(bool forceUpdate = false);
	}
}
