/*
 * Calls a REST API with ETag handling. IsGoodRespWithEtag stores the ETag in the host's cache
 * under ETagKey and repeats the call. IsFailureToGetEtag throws. IsPreConditionFailed drops the
 * cached ETag and repeats. Anything else goes to the base handling.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST;

using Selmerel.Transfer;

public class UpdateEtagsApiInvoker : RestApiInvoker
{
	public UpdateEtagsApiInvoker(
		IServerComponentHost host,
		DataflowItemDataRestOpenApi 	  itemData, 
		IFlowRuntimeContext context) : base( itemData, context)
	{
		// This is a direct cast, so a host that is not a TransferServer throws
		// InvalidCastException here.
		Host = (TransferServer) host;
	}
	
	private TransferServer Host { get; }

	protected override void ProcessResponse(RestApiContext context)
	{
		if (context.IsGoodRespWithEtag())
		{
			DepositEtag(context);
			ReRun(context);
		}
		else if (context.IsFailureToGetEtag())
		{
			throw new Exception(Strings.UnableToGetEtag);
		}
		else if (context.IsPreConditionFailed())
		{
			TraceHandler.Etag412();
			RemoveEtag(context); 
			ReRun(context);
		}
		else
		{ 
		 	base.ProcessResponse(context);
		}
	}
	
	private void ReRun(RestApiContext context)
	{
		// The new response goes back through ProcessResponse, so calls repeat until a response
		// reaches the throwing branch or the base branch.
		context.MakeCall(TraceHandler);
		ProcessResponse(context);
	}

	private void RemoveEtag(RestApiContext context)
	{
		Host?.EtagCache?.Remove(context.ETagKey);
	}

	private void DepositEtag(RestApiContext context)
	{
		var item = new ETagCachedItem(context.ResponseContent.ETag);
		
		Host?.EtagCache?.Deposit(context.ETagKey, item);
		TraceHandler?.EtagRecievedSendingUpdate();
	}
}
