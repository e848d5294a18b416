/*
 * Caches non-paginated endpoint processes in two indexes: the base cache by id, and an endpoint
 * collection that hands out an idle process for a request's resource and method. Add, Remove and
 * ClearEndpoint each update both indexes. A get takes the process out of both, so the caller must
 * call Add again to reuse it.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
	internal class ProcessCache : ProcessCacheBase
	{
		private readonly EndpointCacheCollection _Endpoints = new EndpointCacheCollection();
		private readonly object _Locker = new object();

		public ProcessCache(IServerComponentHost host) : base(host)
		{
		}

		protected override int TimeToLive => Policy.TimeToLiveNonPagintatedPipeline;

		protected override bool IsOverflowing
		{
			get
			{
				lock (_Locker)
				{
					return MruList.Count > Policy.NonPaginatedPipelineCapacity;
				}
			}
		}

		public override CachedProcessEndpoint GetOrDefault(IEndpointRequest request)
		{
			// Taking from the endpoint pool already unlinks the process there; Remove then drops
			// it from the base cache by its id.
			var process = _Endpoints.GetOrDefault(request);
			if (process != null)
				Remove(process.Id);
			return process;
		}

		protected override CachedProcessEndpoint Remove(Guid requestId)
		{
			var process = base.Remove(requestId);
			if (process != null)
				_Endpoints.Remove(process);
			return process;
		}

		public override void Add(CachedProcessEndpoint pipeline, IEndpointRequest request)
		{
			base.Add(pipeline, request);
			_Endpoints.Add(pipeline);
		}

		public override void ClearEndpoint(string endPoint)
		{
			base.ClearEndpoint(endPoint);
			_Endpoints.Clear(endPoint);
		}

		protected override bool IsExpired(CachedProcessEndpoint pipeline)
		{
			// Idle time since last use is compared in milliseconds against the non-paginated
			// time-to-live.
			return (DateTime.Now - pipeline.LastUsedAt).TotalMilliseconds >= Policy.TimeToLiveNonPagintatedPipeline;
		}
	}
}
