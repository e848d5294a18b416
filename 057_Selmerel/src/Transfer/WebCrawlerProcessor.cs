/*
 * Crawls the URL carried by each incoming task and releases one nested output record per crawl.
 * Process wraps the first mapped value in an inbound record. A request is built from it with the
 * item's depth and crawler type, and the current server's crawl call is awaited synchronously. The
 * JSON reply is split into a top-level Url, a data object holding the Data text, and a metadata
 * object with seven fields. Any exception on that path goes to RaiseUnhandledException, and
 * termination cancels the token shared by all crawl calls.
 */
using System;
using System.Threading;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer
{
	public class WebCrawlerProcessor : AsyncSetProcessorBase
	{
		private readonly DataflowItemDataWebCrawler _itemData;
		private readonly CancellationTokenSource _cancellationTokenSource = new();

		public WebCrawlerProcessor(DataflowItemDataWebCrawler itemData, DataflowRuntimeContext context)
			: base(itemData.Name)
		{
			Context = context;
			_itemData = itemData;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			
		}

		protected RecordObject BuildInboundObject(IDataflowTask task)
		{
			var recordObject = new RecordObject(_itemData.InboundMeta);
			recordObject.SetValue(0, task.Mapped[0]);
			return recordObject;
		}

		private void BuildOutBoundObjectAndRelease(string output)
		{
			var outBoundRecord = new RecordObject(_itemData.OutboundMeta);
			// Invalid JSON throws here, and a reply without a metadata key throws once its fields
			// are read; both reach the catch in ProcessObjectsAndReleaseOutput.
			var jsonObject = JObject.Parse(output);
			var metadata = jsonObject["metadata"];
			var data = jsonObject["data"];

			var dataInfoObj = new RecordObject(outBoundRecord.GetReferenced(0).Meta);
			dataInfoObj.SetValue("Data", data?.ToString());

			var crawlingMetaDataInfo = new RecordObject(dataInfoObj.GetReferenced(0).Meta);
			SetMetaDataValues(crawlingMetaDataInfo, metadata);

			// Children are attached bottom-up: the metadata goes into the data object, then the
			// data object goes into the output record.
			dataInfoObj.SetReferenced(crawlingMetaDataInfo);
			outBoundRecord.SetReferenced(dataInfoObj);

			outBoundRecord.SetValue("Url", metadata["url"]?.ToString());
			RaiseTaskCompleted(outBoundRecord);
		}

		private void SetMetaDataValues(CDataObject metaDataObject, JToken metadata)
		{
			// Missing keys give null through ?., and present values are stored as their string
			// text.
			metaDataObject.SetValue("status", metadata["status"]?.ToString());
			metaDataObject.SetValue("content_type", metadata["content_type"]?.ToString());
			metaDataObject.SetValue("last_modified", metadata["last_modified"]?.ToString());
			metaDataObject.SetValue("content_length", metadata["content_length"]?.ToString());
			metaDataObject.SetValue("size", metadata["size"]?.ToString());
			metaDataObject.SetValue("server", metadata["server"]?.ToString());
			metaDataObject.SetValue("date", metadata["date"]?.ToString());
		}

		protected override void OnTerminate()
		{
			// Cancels the token passed to every crawl request before the base termination runs.
			_cancellationTokenSource.Cancel();
			base.OnTerminate();
		}

		protected void ProcessObjectsAndReleaseOutput(CDataObject[] dataObjects)
		{
			try
			{
				ProcessDataObjects(dataObjects);
			}
			catch (Exception ex)
			{
				RaiseUnhandledException(ex);
			}
		}

		private void ProcessDataObjects(CDataObject[] dataObjects)
		{
			foreach (var obj in dataObjects)
			{
				var request = BuildCrawlRequest(obj);
				var response = GetCrawlResponse(request);
				BuildOutBoundObjectAndRelease(response);
			}
		}

		private CrawlWebsiteRequest BuildCrawlRequest(CDataObject obj)
		{
			// The first field of the record is the URL; a null value makes ToString throw, which
			// the caller's catch reports.
			var url = obj[0];
			return new CrawlWebsiteRequest
			{
				Url = url.ToString(),
				Depth = _itemData.Depth,
				CrawlerType = _itemData.CrawlerType,
			};
		}

		private string GetCrawlResponse(CrawlWebsiteRequest request)
		{
			return JaldaLinContext.Client.Servers.CurrentAsync
				.CrawlWebsite(request, _cancellationTokenSource.Token).Result;
		}

		public override void Process(IDataflowTask task)
		{
			var record = BuildInboundObject(task);

			ProcessObjectsAndReleaseOutput(new CDataObject[] { record });
		}
	}
}
