/*
 * Extension helpers that read REST flow documents. They find the REST request and response item
 * data among the actions, derive the endpoint resource, method and lookup keys, pick pagination
 * options, copy a document and create a catalog entry for it. Resource, method and keys are all
 * derived from GetInputItem, the first REST request item in action order. When there is none,
 * GetResource and the string form of the method return null and the enum form falls back to Post.
 */
using Selmerel.Core;
using System;
using System.Text;
using System.Text.Json;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.DataContracts;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    public static class RDataflowExtension
    {
        public static string Serialize(this RDataflowDocument document)
        {
            // Serializes as RDataflowDocument so the REST-specific members are written.
            return XmlConverter.ClassObjectToXml(document, typeof(RDataflowDocument));
        }

        public static RestResponseOptions GetPaginatedResponseOptions(this RDataflowDocument document)
        {
            // Takes the first response action that has status 200 OK and offset pagination. A 200
            // response with another pattern is ignored, and when nothing matches a default
            // RestResponseOptions is returned.
            var okResponse = document.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestResponse
                                                                  && ((DataflowItemDataRestResponse)x.ItemData)
                                                                  .HttpStatusCode == HttpStatusCode.OK
                                                                  && ((DataflowItemDataRestResponse)x.ItemData)
                                                                  .ResponseOptions.PaginationPattern ==
                                                                  Selmerel.Core.RestPaginationPattern.Offset)?.ItemData as
                                                                  DataflowItemDataRestResponse;

            return okResponse != null ? okResponse.ResponseOptions : new RestResponseOptions();
        }

        public static IEnumerable<FlowDocumentItemAction> GetAlllRDataflowOutputs(this RDataflowDocument document)
        {
            // An action counts only if it is flagged as an RDataflow output and also carries REST
            // response data.
            return document.Actions.Where(IsRestResponseAction);
        }

        public static bool IsRestResponseAction(FlowDocumentItemAction action)
        {
            return action.IsRDataflowOutputAction && action.ItemData is DataflowItemDataRestResponse;
        }
        public static DataflowItemDataRestRequest GetInputItem(this RDataflowDocument flow)
        {
            return flow.Actions.Select(item => item.ItemData).OfType<DataflowItemDataRestRequest>().FirstOrDefault();
        }

        public static DataflowItemDataRestResponse[] GetOutputItems(this RDataflowDocument flow)
        {
            return flow.Actions.Select(item => item.ItemData).OfType<DataflowItemDataRestResponse>().ToArray();
        }

        public static string GetResource(this RDataflowDocument flow)
        {
            return flow.GetInputItem()?.GetFullResource(flow.Name);
        }
        public static RestMethod GetEndPointMethod(this RDataflowDocument flow)
        {
            // Falls back to Post when the flow has no request item.
            return flow.GetInputItem() != null ? flow.GetInputItem().RestMethod : RestMethod.Post;
        }
        public static string GetEndPointMethod(this RDataflowDocument flow, bool isString)
        {
            // Returns the method's enum name, or null without a request item.
            return flow.GetInputItem()?.RestMethod.ToString();
        }

        public static FlowDocumentItemAction GetRDataflowInput(this RDataflowDocument flow)
        {
            return flow.Actions.FirstOrDefault(item => item.IsRDataflowInputAction);
        }

        /// <summary>
        /// Builds a new document from another. Maps go through an XML serialization round trip.
        /// Actions, links and anchors are added as they are, and Properties and VisualInfo are
        /// assigned directly.
        /// </summary>
        public static RDataflowDocument CopyDocument(this RDataflowDocument other)
        {
            var document = new RDataflowDocument();

            document.Actions.AddRange(other.Actions);
            document.Links.AddRange(other.Links);
            document.Maps.AddRange(GetClonedMaps(other));
            document.ExplicitAnchors.AddRange(other.ExplicitAnchors);
            
            document.Properties = other.Properties;
            document.VisualInfo = other.VisualInfo;

            return document;
        }

        private static FlowDocumentMapList GetClonedMaps(RDataflowDocument other)
        {
            return Selmerel.Core.XmlConverter.CloneWithXmlSerialization(other.Maps);
        }

        /// <summary>
        /// A Sync request yields one Sync key and an Async request one Async key. Any other
        /// processing type yields both, Async first.
        /// </summary>
        public static string[] GetAlternateKeys(this RDataflowDocument doc)
        {
            var input = doc.GetInputItem();

            if (input.RequestProcessingType is RequestProcessingType.Sync)
                return new string[]
                {
                    GetAlternatePathKey(RequestProcessingType.Sync, doc, input)
                };

            if (input.RequestProcessingType is RequestProcessingType.Async)
                return new string[]
                {
                    GetAlternatePathKey(RequestProcessingType.Async, doc, input)
                };

            return new[]
            {
                GetAlternatePathKey(RequestProcessingType.Async, doc, input),
                GetAlternatePathKey(RequestProcessingType.Sync, doc, input)
            };
        }

        /// <summary>
        /// Key shape: "[" + type + "] ", then the upper-cased method description, then " " + full
        /// resource + " ". The trailing space is part of the key, so matches must be exact.
        /// </summary>
        private static string GetAlternatePathKey(RequestProcessingType type, RDataflowDocument doc, DataflowItemDataRestRequest input)
        {
            var key = new StringBuilder();
            key.Append($"[{type}] ");
            key.Append(input.RestMethod.GetDescription().ToUpper());
            key.Append($" {input.GetFullResource(doc.Name)} ");
            return key.ToString();
        }

        /// <summary>
        /// The entry is named after the flow's resource under the fixed "API Monitoring" namespace,
        /// and is marked to publish under that same name.
        /// </summary>
        public static CatalogDocument GenerateNewDhdCatalogDocument(this RDataflowDocument document)
        {
            var newDocument = new CatalogDocument()
            {
                Name = document.GetResource(),
                Namespace = "API Monitoring",
                ArtifactFileType = FileType.Flow,
            };
            
            newDocument.PublishToCatalog.Add(new SerialKeyValuePair<string, bool>(newDocument.Name, true));

            return newDocument;
        }
    }
}
