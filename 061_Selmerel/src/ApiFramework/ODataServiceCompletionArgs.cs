/*
 * Carries the context and its result from RaiseCompleted to Completed handlers.
 */
using System;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework;

public class ODataServiceCompletionArgs : EventArgs
{
	public ODataServiceCompletionArgs(ODataServiceContext serviceContext, EndpointResult result)
	{
		Context = serviceContext;
		Result = result;
	}

	public EndpointResult Result { get; set; }
	
	public ODataServiceContext Context { get; }
}
