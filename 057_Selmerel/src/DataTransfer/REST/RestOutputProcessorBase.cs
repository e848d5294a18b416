/*
 * Base for processors that produce REST responses: initialization resolves where items sit in the
 * inbound and outbound Body and caches the outbound layout indexes of the ResponseInfo, Headers
 * and Body nodes. Subclasses use these to find input items, copy header values and messages into a
 * cached Headers record, and fill ResponseInfo through ResponseInfoBuilder, which reads
 * RestResponse, Context and HasItemCollection from this object. OnInitialize must run before the
 * header and response info methods, since the indexes are zero until then.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public abstract class RestOutputProcessorBase : AsyncSetProcessorBase
    {
        public readonly DataflowItemDataRestResponse RestResponse;
        protected ObjectPath InputItemsPath;
        protected ObjectPath OutputItemsPath;
        /// <summary>
        /// Set only when the inbound Body has child nodes; ResponseInfoBuilder then renders content
        /// as a JSON array.
        /// </summary>
        public bool HasItemCollection;
        protected int NodeResponseInfoIndex;
        protected int NodeCustomHeaderIndex;
        protected int NodeJsonBodyIndex;

        protected RestOutputProcessorBase(DataflowItemDataRestResponse dataflowItemDataRestOutput,
                                          IFlowRuntimeContext context) : base(
            dataflowItemDataRestOutput.Name)
        {
            RestResponse = dataflowItemDataRestOutput;
            Context = context;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            SetupPaths();
            SetIndexOfNodes();
        }

        private void SetupPaths()
        {
            SetInputItemsPath();
            SetOutputItemsPath();
        }

        private void SetIndexOfNodes()
        {
            // An index is -1 when the outbound layout lacks that node, which makes header and
            // response info handling skip it.
            NodeResponseInfoIndex = GetIndex("ResponseInfo");
            NodeCustomHeaderIndex = GetIndex("Headers");
            NodeJsonBodyIndex = GetIndex("Body");
        }

        private void SetOutputItemsPath()
        {
            OutputItemsPath = new ObjectPath(
                                             new string[]
                                             {RestResponse.Name, "Body"});

            // Example: with Body holding a child node Item, the path becomes Name/Body/Item; an
            // invalid path or a Body without children keeps Name/Body.
            if(OutputItemsPath.IsValid(RestResponse.OutboundMeta))
            {
                if((OutputItemsPath.Meta.Children).Count > 0)
                {
                    OutputItemsPath = new ObjectPath(OutputItemsPath, OutputItemsPath.Meta.Children[0]?.Name);
                }
            }
        }

        private void SetInputItemsPath()
        {
            InputItemsPath = new ObjectPath(
                                            new[]
                                            {RestResponse.Name, "Body"});

            if(InputItemsPath.IsValid(RestResponse.InboundMeta))
            {
                if((InputItemsPath.Meta.Children).Count > 0)
                {
                    InputItemsPath = new ObjectPath(InputItemsPath, InputItemsPath.Meta.Children[0]?.Name);
                    // Only the inbound side sets HasItemCollection; the outbound path is extended
                    // without it.
                    HasItemCollection = true;
                }
            }
        }

        private int GetIndex(string key)
        {
            return RestResponse.OutboundMeta.GetReferencedIndex(key);
        }

        protected IReadOnlyCollection<IDataObject> FindInputItems(IDataObject topNode)
        {
            return InputItemsPath.GetObjects(topNode);
        }

        protected void AddHeaders(IEditableObject response, RecordObject record)
        {
            if(NodeCustomHeaderIndex > -1)
            {
                var headerInfo = Context.GetFromCacheOrCreate(response.Meta.GetReferencedAt(NodeCustomHeaderIndex));
                var reference = record.GetReferencedOrNull(NodeCustomHeaderIndex);

                // Nothing is attached when the record maps no headers and the cached header record
                // holds only null or empty values.
                if(reference == null && headerInfo.AreAllValuesNullOrEmpty())
                    return;

                response.SetReferenced(headerInfo, NodeCustomHeaderIndex);
                // The header record is attached first, then filled, so the response refers to the
                // same record that receives the values.
                FillHeaders(reference, headerInfo);
            }
        }

        protected void FillHeaders(IDataObject reference, RecordObject headerInfo)
        {
            if(reference == null)
                return;

            var referenceMeta = reference.Meta;

            if(referenceMeta != null)
            {
                referenceMeta.Elements.OfType<MetaElement>().ForEach(element =>
                                                                     {
                                                                         var value =
                                                                             reference.GetValueSafe(element.Name);
                                                                         // Null values are skipped, so they never clear a
                                                                         // value already in the header record.
                                                                         if(value != null)
                                                                         {
                                                                             headerInfo.SetValue(
                                                                                 element.Name, value);
                                                                         }
                                                                     }
                                                                    );
            }

            SetMessages(reference, headerInfo);
        }

        protected virtual void SetMessages(IDataObject reference, RecordObject headerInfo)
        {
            var messages = (reference as RecordObject)?.Messages;
            if(messages != null)
            {
                // Messages are appended to those already on the header record, not replaced.
                headerInfo.Messages.AddRange(messages);
            }
        }

        protected virtual void AddResponseInfo(IServerComponentHost host, RecordObject[] input, RecordObject output,
                                               bool isLastPage)
        {
            // The builder takes response settings, context and the collection flag from this
            // processor, and host supplies the base URL for ResponseUrl.
            var builder = new ResponseInfoBuilder(host, input, this);
            builder.BuildResponseInfo(output, NodeResponseInfoIndex);
        }
    }
}
