/*
 * Turns the body of an incoming HTTP request into a single record for a dataflow. The constructor
 * takes the REST request settings from the chain item's action and attaches the HTTP context. The
 * first ReadNextRecord parses the body with a reader chosen by request format, and every later
 * call returns null.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Microsoft.AspNetCore.Http;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer
{
    public class RestEndPointReader : BaseReader
    {
        /// <summary>
        /// Set once the record is returned, so later reads report end of data.
        /// </summary>
        private bool read;
        private DataflowItemDataRestRequest ItemData { get; set; }

        public RestEndPointReader(DataflowRuntimeContext context, HttpContext httpContext)
        {
            // The action's item data must be a DataflowItemDataRestRequest, or the cast gives null
            // and the next line throws.
            ItemData = context.ChainItem.Action.ItemData as DataflowItemDataRestRequest;
            ItemData.HttpContext = httpContext;
        }

        public override void Open()
        {
        }
        protected override RecordObject ReadNextRecord()
        {
            if (read)
                return null;

            var tempLayout = new RecordObject(ItemData.OutputLayout);

            tempLayout.Meta = ItemData.OutputLayout.Meta;
            var result = DataReaderRestFactory.CreateInsatnce(ItemData.RequestFormat).Read(ItemData.HttpContext.Request.Body, tempLayout.Meta);
            var record = new RecordObject(result, null);

            read = true;
            return record;

        }
    }
}
