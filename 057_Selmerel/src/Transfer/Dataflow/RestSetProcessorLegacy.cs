/*
 * Runs a set request for each dataflow task by creating a fresh RestRequestProcessorLegacy,
 * initializing it and raising a task-completed event for each record it yields until its paging
 * stops. Running processors are kept in a concurrent dictionary so termination can stop them in
 * parallel; each is removed when its enumeration finishes and disposed by the using block.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;


namespace Selmerel.Transfer.Dataflow
{
    internal class RestSetProcessorLegacy : AsyncSetProcessorBase
    {
        private readonly DataflowItemDataRest Rest;

        private bool _TerminateCalled;

        private int CallCount { get; set; }

        private ConcurrentDictionary<RestRequestProcessorLegacy, RestRequestProcessorLegacy> _SpawnedProcessors
            = new ConcurrentDictionary<RestRequestProcessorLegacy, RestRequestProcessorLegacy>();

        public RestSetProcessorLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context)
            : base(rest.Name)
        {
            Context = context;

            Rest = rest;
        }

        public override void Process(IDataflowTask task)
        {
            foreach (var outData in RunRequest(task))
            {
                RaiseTaskCompleted(outData, false);
            }
        }

        private IEnumerable<RecordObject> RunRequest(IDataflowTask task)
        {
            using (var proc = new RestRequestProcessorLegacy(Rest, Context))
            {
                // Seeds the new processor's call counter with this set processor's running request
                // count, which GetData later compares with 1 when choosing the delay.
                proc.CallCount = ++CallCount;
                _SpawnedProcessors.TryAdd(proc, proc);

                proc.UnhandledException += (s, info) => { RaiseUnhandledException(info); };
                proc.Initialize();

                foreach (var item in proc.ProcessSetRequest(task.Mapped))
                {
                    yield return item;
                }

                RemoveProcessorFromTrackedList(proc);
            }
        }

        private void RemoveProcessorFromTrackedList(RestRequestProcessorLegacy processor)
        {
            // Once termination has started, finished processors are no longer removed from the
            // dictionary.
            if (_TerminateCalled)
                return;

            RestRequestProcessorLegacy p;
            _SpawnedProcessors.TryRemove(processor, out p);
        }

        protected override void OnTerminate()
        {
            _TerminateCalled = true;
            base.OnTerminate();

            // Terminate is called on a snapshot array, so processors finishing at the same time do
            // not change the sequence being walked.
            Parallel.ForEach(_SpawnedProcessors.Values.ToArray(), proc => { proc?.Terminate(); });
        }
    }
}
