/*
 * Holds the latest swagger description per service name and drops an entry once it has not been
 * refreshed within the agent ping delay. UpdateSwagger replaces an entry with a fresh timestamp,
 * and TryUpdateCreatedDtm only refreshes the timestamp. A timer created with 5 removes expired
 * entries.
 */
using System;
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server
{
	public class SwaggerStore : ConcurrentDictionary<string, SwaggerStoreItem>
	{
		private readonly SelmerelTimer Timer;

		public SwaggerStore(IServerComponentHost host)
		{
			Host = host;

			Timer = new SelmerelTimer(5);
			Timer.Start();
			Timer.Elapsed += Timer_Elapsed;
		}

		private IServerComponentHost Host { get; }

		private void Timer_Elapsed(object sender, EventArgs e)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				var item = this.GetAt(i);
				if (item.Value.IsExpired)
				{
					TryRemove(item.Key, out _);
				}
			}
		}

		public void UpdateSwagger(EndpointSwaggerInfoList swagger, string serviceName)
		{
			if (swagger == null)
			{
				return;
			}

			// Removing first and then adding replaces any existing entry; a null swagger leaves
			// the old entry in place.
			TryRemove(serviceName, out _);
			TryAdd(serviceName,new SwaggerStoreItem(Host,swagger));
		}

		internal bool TryUpdateCreatedDtm(string serviceName)
		{
			if (TryGetValue(serviceName, out var swagger))
			{
				swagger.Update();
				// Returns false when a stored entry was refreshed, and true when the service has
				// no stored swagger.
				return false;
			}

			return true;
		}
	}

	public class SwaggerStoreItem
	{
		public SwaggerStoreItem(IServerComponentHost host, EndpointSwaggerInfoList swagger)
		{
			Host = host;
			EndpointSwaggers = swagger;
			CreatedDtTm = DateTime.Now;
		}

		private IServerComponentHost Host { get; }
		private AgentProperties Properties => Host.ServerProfile.PublishingProperties.AgentProperties;

		public EndpointSwaggerInfoList EndpointSwaggers { get; }
		public DateTime CreatedDtTm { get; private set; }

		/// <summary>
		/// Elapsed seconds are compared with PingDelay, so with a delay of 30 an entry last
		/// refreshed 30 s ago is expired.
		/// </summary>
		public bool IsExpired => (DateTime.Now - CreatedDtTm).TotalSeconds >= Properties.PingDelay;

		internal void Update()
		{
			CreatedDtTm = DateTime.Now;
		}
	};
}
