/*
 * Holds a serializable snapshot of one agent endpoint: the host's agent service name as a prefix,
 * and its dataflow stored as XML that GetDocument reads back into an RDataflowDocument.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[Serializable]
	public class AgentEndpointSwaggerInfo
	{
		public AgentEndpointSwaggerInfo(IServerComponentHost host, object apiflow)
		{
			// The null-conditional chain leaves Prefix null when any profile level is missing.
			Prefix = host.ServerProfile?.PublishingProperties?.AgentProperties?.ServiceName;
			ApiFlow = XmlConverter.ClassObjectToXml(apiflow, typeof(RDataflowDocument), null);
		}
		public string ApiFlow { get; set; }
		public string Prefix { get; set; }
		public RDataflowDocument GetDocument() => (RDataflowDocument)XmlConverter.XmlToClassObject(ApiFlow, typeof(RDataflowDocument));
	}
}
