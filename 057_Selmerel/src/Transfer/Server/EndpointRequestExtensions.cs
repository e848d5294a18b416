/*
 * Returns the request's own record when it is set, otherwise asks its endpoint info to build one.
 * A null request or a missing endpoint info yields null.
 */
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public static class EndpointRequestExtensions
{
	public static RecordObject? GetRequestRecord(this EndpointRequest? epRequest) =>
		epRequest?.RequestRecord ?? epRequest?.EndpointInfo?.GetRequestRecord(epRequest);
}
