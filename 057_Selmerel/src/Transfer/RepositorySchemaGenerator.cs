/*
 * Exposes a public, mutable array listing eight types in a fixed order, from the server's
 * JobQueueItem through ServerRequest.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
	public class RepositorySchemaGenerator
	{
		public Type[] Types = new[]
		{
			typeof(Selmerel.Transfer.Server.JobQueueItem),
			typeof(ScheduledJob),
			typeof(JobInfo),
			typeof(TraceItem),
			typeof(ServerProfile),
			typeof(EventListener),
			typeof(EventSubscriber),
			typeof(ServerRequest)
		};
	}
}
