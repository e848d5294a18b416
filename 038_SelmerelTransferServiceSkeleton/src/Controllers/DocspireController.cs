/*
 * Exposes two anonymous HTTP endpoints that hand work to a DocspireManager built from the base
 * controller's Server. One returns the tracking entries for a document id, and the other forwards
 * the files of the multipart form. Each manager response carries its own HttpCode, which
 * BuildResponse maps onto an ASP.NET result while keeping the whole response object as the body.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server.Docspire;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Route("api/Docspire")]
[ApiController]
public class DocspireController : ApiControllerBaseWithTenant
{
    private readonly DocspireManager _docspireManager;

    
    public DocspireController(ServiceProvider serviceProvider) : 
        base(serviceProvider.TenantService ,serviceProvider)
    {
        // The manager is created once per controller instance from the tenant-aware Server that
        // the base class exposes after the base constructor has run.
        _docspireManager = new DocspireManager(this.Server);
    }

    [AllowAnonymous]
    [HttpGet("GetTracking")]
    public async Task<ActionResult<Response<IEnumerable<DocumentTracking>>>> GetTrackingByDocumentId(string documentId)
    {
        var response = await _docspireManager.GetTrackingByDocumentIdAsync(documentId);
        return BuildResponse(response.HttpCode, response);
    }
    
    [AllowAnonymous]
    [HttpPost("UploadFiles")]
    [RequestFormLimits(ValueLengthLimit = int.MaxValue, MultipartBodyLengthLimit = long.MaxValue)]
    public async Task<ActionResult<Response<UploadFilesResponse>>> UploadFiles()
    {
        // With the null-conditional chain, files is null when Request or Form is null, and that
        // null is passed to the manager unchanged.
        var files = Request?.Form?.Files;

        var response = await _docspireManager.UploadFilesAsync(files);
        return BuildResponse(response.HttpCode, response);
    }

    private ObjectResult BuildResponse(HttpResponseCode httpCode, Object response)
    {
        // AOk and Created both map to 200 OK, so a Created code never yields 201. Any code not
        // listed here becomes the numeric value of GeneralServerError.
        var objectResult = httpCode switch
        {
            HttpResponseCode.AOk or HttpResponseCode.Created => Ok(response),
            HttpResponseCode.BadRequest => BadRequest(response),
            HttpResponseCode.ResourceNotFound => NotFound(response),
            _ => StatusCode((int)HttpResponseCode.GeneralServerError, response)
        };

        return objectResult;
    }
}
