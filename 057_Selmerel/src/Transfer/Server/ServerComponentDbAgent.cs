using System.Data.Common;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Server component that starts the db agent server and registers it with the host
	/// </summary>
	internal class ServerComponentDbAgent : ServerComponentBase
	{
		public ServerComponentDbAgent(IServerComponentHost host) : base(host, null)
		{
			PulseCount = 10;
			var dbAgentServer = new DbAgentServer(host);
			dbAgentServer.Start();
			host.DbAgentServer = dbAgentServer;
		}

		protected override ServerComponentTypes ComponentType
		{
			get { return ServerComponentTypes.DbAgent; }
		}

		/// <summary>
		/// Intentionally empty; the agent server runs on its own once started.
		/// </summary>
		protected override void Pulse()
		{
		}
	}

}
