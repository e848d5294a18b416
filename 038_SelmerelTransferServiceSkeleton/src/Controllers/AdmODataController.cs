/*
 * Serves OData requests for the ADM database layer. It has a metadata staleness check built on
 * ODataRequestProcessor and a catch-all action that runs each request through the host's ordered
 * chain of OData preprocessors. Each applicable preprocessor replaces the running EndpointResult,
 * and the chain stops early once a result says it cannot move on. Exceptions are stored on the
 * current result instead of being thrown, and a file stream result, if present, is returned in
 * place of the result itself.
 */
using System;
using System.Data.Common;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.OData.Ado;
using Selmerel.Oql;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Route("api/OData/{database}")]
[ApiController]
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "VdmRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Authorize(Policy = "TenantRequirement")]
public class AdmODataController : PublishingControllerBase
{
    public AdmODataController(IProvidesHost tenantService, IRequestPreprocessors requestPreprocessors,
        ServiceProvider serviceProvider)
        : base(tenantService, requestPreprocessors, serviceProvider)
    {
    }


    [HttpGet("IsMetadataCacheStale")]
    public async Task<ActionResult<bool>> GetCacheStaleStatus([FromQuery] DateTime timeStamp) =>
        await RunAsync(() => GetCacheStaleStatusImp(timeStamp));

    private Response<bool> GetCacheStaleStatusImp(DateTime timeStamp)
    {
        // A fresh processor is built on the tenant's Server for each check, and its Response<bool>
        // is handed straight to RunAsync.
        var odata = new ODataRequestProcessor(Server);
        return odata.IsCacheStale(timeStamp);
    }


    /// <summary>
    /// A template that starts with "/" is not combined with the controller's route, so this
    /// catch-all can match any path that no more specific route claims. The request body size limit
    /// is lifted for it.
    /// </summary>
    [HttpGet("/{**catchAll}")]
    [DisableRequestSizeLimit]
    public async Task<IActionResult> RunRequest()
    {
        return await Task.Run(Execute);
    }

    /// <summary>
    /// Hidden from API description output, so only the catch-all route appears there.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    public async Task<IActionResult> Execute()
    {
        var odataServiceContext = new ODataServiceContext(HttpContext);
        return await GetContent(odataServiceContext);
    }


    private async Task<IActionResult> GetContent(ODataServiceContext context)
    {
        // If no preprocessor applies, this empty result is what gets returned.
        var response = new EndpointResult();
        try
        {
            // List order sets precedence: a later applicable preprocessor overwrites the result of
            // an earlier one unless the earlier one stopped the chain.
            foreach (var p in RequestPreprocessors.GetODataPreprocessors(Host).Preprocessors)
            {
                // A preprocessor that is not an IODataRequestPreprocessor throws here, inside the
                // try, so the error is stored on the response.
                var processor = (IODataRequestPreprocessor)p;
                if (!processor.IsApplicable)
                    continue;

                response = await processor.Process(context);

                if (!response.CanMoveNext)
                    return GetActionResult(response);
            }
        }
        catch (Exception ex)
        {
            // The exception is recorded on whichever result was current, either the initial empty
            // one or the last one a preprocessor returned.
            response.SetException(ex);
        }

        return GetActionResult(response);
    }

    private ActionResult GetActionResult(EndpointResult result)
    {
        // A file stream takes priority, so binary payloads are streamed directly. Otherwise the
        // EndpointResult itself is returned as the ActionResult.
        if (result.FileStreamResult != null)
            return result.FileStreamResult;

        return result;
    }
}
