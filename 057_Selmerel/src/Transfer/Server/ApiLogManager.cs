/*
 * Saves and reads API client logs. Saving goes through the supplied AuthLogsBuilder, and reading
 * goes through an ApiClientLogPersister built from the same DatabaseInfo. Both public methods
 * catch exceptions and return a Response with ErrorInfo and ResponseType Error instead of letting
 * them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;
public class ApiLogManager
{
    private readonly DatabaseInfo _DbInfo;
    private readonly ApiClientLogPersister _ApiClientLogPersister;

    public ApiLogManager(DatabaseInfo dbInfo)
    {
        _DbInfo = dbInfo;
        _ApiClientLogPersister = new ApiClientLogPersister(_DbInfo);
    }

    public Response SaveApiLogs(AuthLogsBuilder apiLogData)
    {
        var response = new Response();

        try
        {
            // SaveLog catches whatever SaveApiLogData throws and returns without rethrowing, so
            // this catch only sees failures raised outside that call.
            SaveLog(apiLogData);
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
            response.ResponseType = CommandResponseType.Error;

            return response;
        }
    }

    public Response<IEnumerable<ApiClientLogItem>> GetApiLogs(ApiClientLogFilter filter)
    {
        var response = new Response<IEnumerable<ApiClientLogItem>>();

        try
        {
            // ToArray builds the list inside the try, so a failure during enumeration also becomes
            // an error response.
            response.Result = GetApiLogsList(filter).ToArray();
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
            response.ResponseType = CommandResponseType.Error;

            return response;
        }
    }

    private IEnumerable<ApiClientLogItem> GetApiLogsList(ApiClientLogFilter filter)
    {
        try
        {
            // A new connection is opened for each call and disposed when this method exits. Any
            // failure is wrapped in a TransferException, which GetApiLogs turns into an error
            // response.
            using var conn = _DbInfo.CreateAndOpenConnection();
            return _ApiClientLogPersister.GetApiLogs(filter, conn);
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }

    private void SaveLog(AuthLogsBuilder apiLogData)
    {
        try
        {
            apiLogData.SaveApiLogData();
        }
        catch (Exception)
        {
            return;
        }
    }
}
