/*
 * Creates trace sessions on the current server and opens them in the "TransferProgressAndLog"
 * dockable window. GetSessionAndStartMonitoring creates the session first because monitoring needs
 * the id the server returns.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
	public class TraceMonitorClient
	{
		/// <summary>
		/// Read on each access, so it follows whichever server is current at the time of the call.
		/// </summary>
		private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

		public void MonitorTraceSession(long traceSessionId, string title, string toolTip)
		{
			((JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog"))
				.AddTraceProcess(traceSessionId, title, toolTip);

			IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", false);
		}

		public long GetSessionId(string documentPath, string sessionName, string description)
		{
			var session = new TraceSession
			{
				Document = documentPath,
				SessionName = sessionName,
				Description = description
			};

			return Server.CreateNewTraceSession(session);
		}
		
		public long GetSessionAndStartMonitoring(string documentPath, string sessionName, string description)
		{
			var sessionId = GetSessionId(documentPath, sessionName, description);
			MonitorTraceSession(sessionId, sessionName, description);

			return sessionId;
		}
	}
}
