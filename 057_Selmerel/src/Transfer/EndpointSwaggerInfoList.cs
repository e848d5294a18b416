/*
 * A list of agent endpoint swagger snapshots that records the local time it was created or last
 * extended through the EndpointRuntimeInfo overload.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	public class EndpointSwaggerInfoList : List<AgentEndpointSwaggerInfo>
	{
		public EndpointSwaggerInfoList(IServerComponentHost host)
		{
			Host = host;
			UpdatedDtm = DateTime.Now;
		}
		private IServerComponentHost Host { get; }
		public DateTime UpdatedDtm { get; private set; }
		/// <summary>
		/// This overloads List.Add rather than replacing it, so adding an AgentEndpointSwaggerInfo
		/// directly leaves UpdatedDtm unchanged.
		/// </summary>
		public void Add(EndpointRuntimeInfo info)
		{
			UpdatedDtm = DateTime.Now;
			var endpointinfo = new AgentEndpointSwaggerInfo(Host,info.Endpoint.FlowDocument);
			Add(endpointinfo);
		}
	}
}
