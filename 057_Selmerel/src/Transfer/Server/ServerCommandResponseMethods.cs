/*
 * Marks a response as failed with the exception's details, flagging it unhandled unless it is a
 * TransferException or subtype.
 */
namespace Selmerel.Transfer.Server
{
	using Selmerel.Core;
	using System;

	internal static class ServerCommandResponseMethods
	{
		internal static void SetError(this Response<long> response, Exception ex)
		{
			response.ResponseType = CommandResponseType.Error;
			var info = new ErrorInfo(ex) ;
			info.IsUnhandledException = ex is not TransferException;
			response.ErrorInfo = info;
		}
	}
}
