/*
 * Caches paginated endpoint processes so that a later page request can resume the same running
 * process, which the base cache finds by page id. A lookup takes the process out of the cache, so
 * the caller holds it alone and must call Add again to keep it cached. Capacity and idle expiry
 * come from the paginated settings on Policy.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using System;

namespace Selmerel.Transfer.Server
{
	internal class ActiveProcessCache : ProcessCacheBase
	{
		private readonly object _Locker = new object();
		public ActiveProcessCache(IServerComponentHost host) : base(host)
		{
		}

		protected override bool IsOverflowing
		{
			get
			{
				lock (_Locker)
				{
					return MruList.Count > Policy.PaginatedPipelineCapacity;
				}
			}
		}

		protected override int TimeToLive => Policy.TimeToLivePaginatedPipeline;

		public override CachedProcessEndpoint GetOrDefault(IEndpointRequest request)
		{
			// The process leaves the cache here, before validation, so a process that fails the
			// parameter check is not put back.
			var pipeline = Remove(request.PageId);
			if (pipeline == null)
			{
				return null;
			}

			if (!IsValidPipeline(request, pipeline))
			{
				return null;
			}

			return pipeline;
		}

		private static bool IsValidPipeline(IEndpointRequest request, CachedProcessEndpoint pipeline)
		{
			// A process that has not started paginating accepts any parameters. Once it is
			// mid-pages, the request's parameter key must equal the key the process was created
			// with.
			if (pipeline.IsServingFirstPage)
			{
				return true;
			}

			return pipeline.ParamsKey == request.GetParamsKey();
		}

		public override void Add(CachedProcessEndpoint pipeline, IEndpointRequest request)
		{
			// The cache id is set to the first request's id, so Remove(request.PageId) in
			// GetOrDefault can find the process when a page request carries that id.
			pipeline.Id = pipeline.FirstRequestId;
			pipeline.UpdateLastUsedTime();
			base.Add(pipeline, request);
		}

		protected override bool IsExpired(CachedProcessEndpoint pipeline)
		{
			// Idle time since LastUsedAt is measured in milliseconds, so a setting of 60000
			// expires a process left unused for 60 s.
			return (DateTime.Now - pipeline.LastUsedAt).TotalMilliseconds >= Policy.TimeToLivePaginatedPipeline;
		}
	}
}
