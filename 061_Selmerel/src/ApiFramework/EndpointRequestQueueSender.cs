/*
 * Passes an endpoint request to a processor through a MassTransit request client and returns the
 * endpoint result from the reply. Before sending, it stamps the processor list type it was built
 * with onto the message. Afterwards it copies every reply header onto the message's HTTP response
 * headers.
 */
using System;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using MassTransit;

namespace Selmerel.ApiFramework;

public class EndpointRequestQueueSender : EndpointRequestPreprocessorBase
{
	private readonly IRequestClient<HttpRequestQueueMessage> _requestClient;
	private readonly RequestProcessorListType ProcessorListType;

	public EndpointRequestQueueSender(IServerComponentHost host,
		IRequestClient<HttpRequestQueueMessage> requestClient,
		RequestProcessorListType processorListType) : base(host)
	{
		_requestClient = requestClient;
		ProcessorListType = processorListType;
	}

	public override async Task<EndpointResult> Process(HttpRequestQueueMessage queueMessage, PreprocessorContext info)
	{
		// The message passed in is modified in place, so the caller also sees this list type
		// afterwards.
		queueMessage.ProcessorListType = ProcessorListType;
		var endpointReponse = await _requestClient.GetResponse<SerializableEndpointResult>(queueMessage);

		endpointReponse.Message.Headers.ForEach(i =>
		{
			// The null-forgiving operator assumes the message always carries its HTTP context
			// object when a reply comes back.
			queueMessage.Object!.Response.Headers.Add(i.Key, i.Value);
		});
	
		return endpointReponse.Message.EndpointResult;
	}
}
