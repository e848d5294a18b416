/*
 * Builds one OpenAPI document titled Agent from every stored endpoint. Each entry's serialized
 * dataflow is read back from XML into an RDataflowDocument and passed, with its prefix, to the
 * inherited FillPathItems.
 */
using System.Collections.Generic;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Writers;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class EndpointsSwaggerGenerator : DeploymentOpenAPIConverter
    {
        private readonly SwaggerStore Swaggers;

        public EndpointsSwaggerGenerator(SwaggerStore swagger)
        {
            Swaggers = swagger;
        }

        /// <summary>
        /// SetBasicInfo must come first so the document has paths and components before any
        /// endpoint is added.
        /// </summary>
        public string Generate()
        {
            SetBasicInfo("Agent");

            foreach (var item in Swaggers)
            {
                GenerateForRegion(item);
            }

            return SerializeDocumentIntoString();
        }

        private void GenerateForRegion(KeyValuePair<string, SwaggerStoreItem> item)
        {
            item.Value.EndpointSwaggers.ForEach(member => StartGeneration(item.Key, member));
        }

        private void StartGeneration(string key, AgentEndpointSwaggerInfo item)
        {
            var apiFlow = (RDataflowDocument)item.ApiFlow.XmlToClassObject(typeof(RDataflowDocument));
            FillPathItems(item.Prefix, apiFlow);

        }
    }
}
