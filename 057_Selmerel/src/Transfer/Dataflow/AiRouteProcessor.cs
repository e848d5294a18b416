using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Transfer;
using Selmerel.TransferServiceSkeleton.Services;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Runs one AI query per record and returns the answer text, blocking until it arrives.
    /// </summary>
    class AiRouteProcessor:SingleProcessorBase
    {

        public event EventHandler<QueryCompletedEventArgs> QueryCompleted;

        private DataflowItemDataAiRoute AiRoute { get; }
        
        public AiRouteProcessor(DataflowRuntimeContext context, DataflowItemDataAiRoute aiRoute) : base(aiRoute.Name)
        {
            AiRoute = aiRoute;
            Context = context;
            // The handler stays subscribed, so every query on this
            // instance updates Prompt and raises output.
            QueryCompleted += OnQueryCompleted;
        }

        protected async Task<QueryResult> ExecuteQuery(string query, string outlets)
        {
            var cacheManager = new AiCacheManager(null);
            var prompManager = AiPromptManager.Build(null, cacheManager);
            var generator = new AiInferenceGenerator(prompManager,query);
            var response = await generator.GetResult<QueryResult>(default, query, outlets, null);
            return response;
        }

        private void ConstructOutput(string queryOutput)
        {
            var dataObject = new CDataObject(AiRoute.OutboundMeta);
            dataObject.SetValue(0,queryOutput);
            RaiseTaskCompleted(dataObject);
        }
        private void OnQueryCompleted(object sender, QueryCompletedEventArgs e)
        {
            AiRoute.Prompt = e.Output;
            ConstructOutput(e.Output);
        }
        
        /// <summary>
        /// Value 0 is the query and value 1 the outlets; a record with fewer than two values fails
        /// before the query runs.
        /// </summary>
        public override object Process(RecordObject mapped)
        {
            var query = mapped.Values.GetAt(0).ToString();
            var outlets = mapped.Values.GetAt(1).ToString();
            // Waits for the async query on a thread-pool task, so Process stays synchronous.
            Task.Run(async () =>
            {
                var result = await ExecuteQuery(query, outlets);
                QueryCompleted?.Invoke(this, new QueryCompletedEventArgs(query,result.Query));
            }).Wait();
            // Returns the answer that the completion handler stored in Prompt.
            return AiRoute.Prompt;
        }
    }
}
