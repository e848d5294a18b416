/*
 * Holds a dataflow document serialized to XML together with its public path prefix. It also
 * collects such entries from running endpoints, with a timestamp of the last change.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
namespace Selmerel.DataTransfer
{
    public class EndpointSwagger
    {
        public EndpointSwagger()
        {
        }

        public EndpointSwagger(object apiflow, string prefix)
        {
            SetPrefix(prefix);
            ApiFlow = apiflow.ClassObjectToXml(typeof(RDataflowDocument),null);
        }

        public string ApiFlow { get; set; }
        public string Prefix { get; set; }

        /// <summary>
        /// The prefix is joined to the service name from the server profile. With no prefix, the
        /// service name alone is used, and that name is null when any link of the chain is missing.
        /// </summary>
        private void SetPrefix(string prefix)
        {
            var baseUrl = JaldaLinContext.Host.ServerProfile?.PublishingProperties?.AgentProperties?.ServiceName;
            if (string.IsNullOrWhiteSpace(prefix))
            {
                Prefix = baseUrl;
                return;
            }

            Prefix = RestApiHelper.JoinPath(false, baseUrl, prefix);
        }
    }

    public class EndpointSwaggerInfoList : List<EndpointSwagger>
    {
        public EndpointSwaggerInfoList()
        {
            UpdatedDtm = DateTime.Now;
        }

        public DateTime UpdatedDtm { get; private set; }

        /// <summary>
        /// Refreshes UpdatedDtm; items added through the inherited Add do not refresh it.
        /// </summary>
        public void Add(EndpointRuntimeInfo info)
        {
            UpdatedDtm = DateTime.Now;
            var item = new EndpointSwagger(
                info.EndpointDetails.FlowDocument,
                info.Config.Prefix);
            base.Add(item);
        }
    }
}
