/*
 * Chooses the trace text by monitor: request-id lines for endpoint monitors, session lines while a
 * trace session is monitored, plain lines otherwise.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager;

public static class TraceItemExtensionMethods
{
	public static string GetTraceText(this TraceItem traceItem, TransferMonitor monitor)
	{
		if (monitor is EndpointTraceMonitor)
			return traceItem.TraceLineWithRequestId;

		if (!monitor.MonitoringTraceSession)
			return traceItem.TraceLine;

		return traceItem.TraceLineWithSession;
	}
}
