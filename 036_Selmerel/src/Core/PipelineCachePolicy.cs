using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Policy for caching pipeline data annotated with pagination.
    /// </summary>
    [Serializable]
    public class PipelineCachePolicy
    {
        /// <summary>
        /// The amount of pagination pipelines to hold in cache on the server.
        /// </summary>
        public int PaginatedPipelineCapacity { get; set; } = 500;

        /// <summary>
        /// The amount of non-paginated pipelines to cache on the server.
        /// </summary>
        public int NonPaginatedPipelineCapacity { get; set; } = 500;

        /// <summary>
        /// The time in milliseconds that non-paginated pipeline data should be cached on the server.
        /// </summary>
        public int TimeToLiveNonPagintatedPipeline { get; set; } = 30000;

        /// <summary>
        /// The time in milliseconds that paginated pipeline data should be cached on the server.
        /// </summary>
        public int TimeToLivePaginatedPipeline { get; set; } = 8000;
    }
}
