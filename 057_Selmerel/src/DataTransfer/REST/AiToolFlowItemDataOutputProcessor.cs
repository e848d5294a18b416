/*
 * Gathers the mapped records from incoming tasks into a ResponseBag. Once the end of input is
 * complete, it raises one record whose single string field "Data" holds those records as JSON.
 * OnReset clears the bag's released entries between runs.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public class AiToolFlowItemDataOutputProcessor : AsyncSetProcessorBase
    {
        protected ResponseBag ResponseHandler;

        private AiToolFlowItemDataOutput _itemData;

        public AiToolFlowItemDataOutputProcessor(AiToolFlowItemDataOutput itemData, IFlowRuntimeContext context) : base(itemData.Name)
        {
	        _itemData = itemData;
            ResponseHandler = new ResponseBag();
            Context = context;
        }

        protected override void OnReset()
        {
            ResponseHandler.ClearReleased();
        }

        public override void Process(IDataflowTask task)
        {
            // Tasks that carry no mapped data are ignored.
            if (task.Mapped == null) return;

            ResponseHandler.Process(task);
        }

        public override void EndOfInput(Selmerel.Transfer.FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Partial end-of-input signals are ignored, so the response is raised only once, when
            // input is fully complete.
            if (!endOfInputComplete) return;

            var mergedRecord = BuildResponseRecord();
            RaiseTaskCompleted(mergedRecord);
        }

        protected IDataObject BuildResponseRecord()
        {
            var bag = ResponseHandler.GetRecords().ToArray();
            // With no collected records, an empty object is taken from the context cache using the
            // item's layout meta.
            if (bag.Length == 0) return GetEmptyResponse();

            var recordObject =BuildResponseRecord(bag);
            return recordObject;
        }

        private IDataObject GetEmptyResponse()
        {
            var metaObject = GetLayout();

            return Context.GetFromCacheOrCreate(metaObject);
        }

        private RecordObject BuildResponseRecord(RecordObject[] input)
        {
            var responseString = string.Empty;
            // One record becomes a JSON object without null values, while several become a JSON
            // array; three records, for example, give "[{...},{...},{...}]".
            if (input.Length == 1)
            {
                responseString = input[0].ToJson(includeNullValues:false);
            }
            else
            {
                responseString =
                    RecordObjectMethods.ToJsonArray(input, Newtonsoft.Json.Formatting.None);
            }

            // A new "Response" layout with one string element is built on each call.
            var metaObject = new MetaObject("Response");
            metaObject.AddElement("Data", DataType.String);
            var layout = new RecordLayout(metaObject);
            var recordObject = new RecordObject(layout);
            recordObject.SetValue("Data", responseString);
            return recordObject;
        }

        private IMetaObject GetLayout() => _itemData.Layout.Meta;
    }
}
