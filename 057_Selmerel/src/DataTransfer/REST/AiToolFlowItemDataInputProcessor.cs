using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
	/// <summary>
	/// Flow processor for AI Tool Input flow item.
	/// Provides data from MCP tool calls to downstream flow items.
	/// </summary>
	public class AiToolFlowItemDataInputProcessor : SingleProcessorBase
	{
		private readonly AiToolFlowItemDataInput _itemData;
		private readonly DataflowRuntimeContext _context;
		private Func<RecordObject> _getRequestRecord;

        public AiToolFlowItemDataInputProcessor(AiToolFlowItemDataInput itemData, DataflowRuntimeContext context)
			: base(itemData.Name)
		{
			_itemData = itemData;
			_context = context;
			Context = context;
        }

		/// <summary>
		/// Sets a delegate that will return the request record from the MCP service.
		/// This allows the processor to get data from the current request without creating dependencies.
		/// The delegate is called when Process() is invoked.
		/// </summary>
		public void SetRequestRecordDelegate(Func<RecordObject> getRequestRecord)
		{
			_getRequestRecord = getRequestRecord;
		}

		/// <summary>
		/// Sets the request record from the MCP service.
		/// This allows the processor to get data from the current request.
		/// </summary>
		public void SetRequestRecord(RecordObject requestRecord)
		{
			_getRequestRecord = () => requestRecord;
		}

		public override object Process(RecordObject mapped)
		{
			// Get the request record (either from delegate or mapped parameter)
			var requestRecord = _getRequestRecord?.Invoke() ?? mapped;
			
			if (requestRecord == null)
			{
				// With no request data the step emits the outbound null object instead of null, so
				// downstream steps still get a typed value.
				return _itemData.OutboundMeta.NullObject;
			}

			// Return the request record for downstream processing
			// If request record meta doesn't match out meta, convert it
			if (requestRecord.Meta == _itemData.OutboundMeta)
			{
				return requestRecord;
			}
			
			// Convert RecordObject if meta doesn't match
			var convertedRecord = new RecordObject(_itemData.OutboundMeta, _context);
			convertedRecord.CopyFrom(requestRecord, _context);
			return convertedRecord;
		}

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }
    }
}
