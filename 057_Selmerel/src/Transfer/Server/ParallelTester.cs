/*
 * A request processor that, instead of serving the request, drives cached pipelines concurrently.
 * It builds a set of artifacts, each pairing a pipeline with a runtime context, and runs each in a
 * loop on up to ten threads. Process blocks until every loop finishes and then returns true.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer.Server
{
    internal class ParallelTester : RequestProcessorBase
    {
        public ParallelTester(ServerComponentApiEndpointManager epManager) : base(epManager)
        {
        }

        public override bool Process(EndpointRequest endpointRequest)
        {
            IEnumerable<ParallelRunArtifacts> pipelines = GetPipelines(10, endpointRequest);

            Run(pipelines);

            return true;
        }

        private class ParallelRunArtifacts
        {
            public ParallelRunArtifacts(CachedProcessEndpoint processEndpoint, ApiRuntimeContext context)
            {
                ProcessEndpoint = processEndpoint;
                Context = context;
            }

            public CachedProcessEndpoint ProcessEndpoint { get; }
            public ApiRuntimeContext Context { get; }

            /// <summary>
            /// Reset and Reinitialize run after each Process, before the next loop iteration calls
            /// Process again on the same pipeline.
            /// </summary>
            public void Run()
            {
                ProcessEndpoint.Process(Context);
                ProcessEndpoint.Reset();
                ProcessEndpoint.Reinitialize();
            }
        }

        private void Run(IEnumerable<ParallelRunArtifacts> pipelines)
        {
            var sw = new Stopwatch();
            sw.Start();
            Parallel.ForEach(
                pipelines,
                new ParallelOptions() { MaxDegreeOfParallelism = 10 },
                RunPipeline
            );
            sw.Stop();
        }

        /// <summary>
        /// Static, so the count is shared by all instances and keeps growing across Process calls.
        /// Interlocked keeps concurrent increments from being lost: ten artifacts looping 1000
        /// times each add 10,000.
        /// </summary>
        static int Runs = 0;
        private void RunPipeline(ParallelRunArtifacts artifact)
        {
            for (int idx = 0; idx < 1000; idx++)
            {
                artifact.Run();
                Interlocked.Increment(ref Runs);
            }
        }


        private IEnumerable<ParallelRunArtifacts> GetPipelines(int count, EndpointRequest epRequest)
        {
            return new ParallelRunArtifacts[count];
        }



        void RequestCompleted(object sender, EndpointRequestCompletionArgs args)
        {
        }

    }
}
