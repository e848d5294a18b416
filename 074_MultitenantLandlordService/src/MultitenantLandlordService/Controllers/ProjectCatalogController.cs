/*
 * Exposes three authenticated GET endpoints under the ProjectCatalog route that read template data
 * from ProjectCatalogService and put it in the Result of a Response envelope. Catalogs and tools
 * come from the same service method, told apart only by its isTool flag. Each action catches any
 * exception, logs it and returns a 500 with a plain-text message instead of the envelope, so
 * clients can get either of two response shapes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using MultitenantLandlordService.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace MultitenantLandlordService.Controllers;

[Route("ProjectCatalog")]
[ApiController]
public class ProjectCatalogController : ApiControllerBase
{
    private readonly ILogger<ProjectCatalogController> _logger;
    private readonly ProjectCatalogService _projectCatalogService;

    public ProjectCatalogController(
        ILogger<ProjectCatalogController> logger,
        ProjectCatalogService projectCatalogService)
    {
        _logger = logger;
        _projectCatalogService = projectCatalogService;
    }

    [HttpGet("GetAllCatalogs")]
    [Authorize]
    public async Task<ActionResult<IEnumerable<TemplateCategoryModel>>> GetAllCatalogs()
    {
        try
        {
            // isTool false selects ordinary catalog categories, and GetAllTools passes true to the
            // same call.
            var categories = await _projectCatalogService.GetAllCatalogsAsync(isTool:false);

            // The declared ActionResult type names the bare collection, but Ok sends it wrapped in
            // Response, so the body carries it under Result.
            var response = new Response<IEnumerable<TemplateCategoryModel>>()
            {
                Result = categories
            };
            
            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error retrieving all catalogs");
            // The body is a plain string rather than a Response, and the exception's details stay
            // only in the log.
            return StatusCode(500, "An error occurred while retrieving catalogs");
        }
    }

    [HttpGet("GetAllTools")]
    [Authorize]
    public async Task<ActionResult<IEnumerable<TemplateCategoryModel>>> GetAllTools()
    {
        try
        {
            var categories = await _projectCatalogService.GetAllCatalogsAsync(isTool:true);
            
            var response = new Response<IEnumerable<TemplateCategoryModel>>()
            {
                Result = categories
            };
            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error retrieving tools");
            return StatusCode(500, "An error occurred while retrieving tools");
        }
    }
    
    [HttpGet("GetToolByArtifactPath")]
    [Authorize]
    public async Task<ActionResult<TemplateModel>> GetToolByArtifactPath([FromQuery] string artifactPath)
    {
        try
        {
            // Whatever template the service returns becomes Result, with no further check here.
            var template = await _projectCatalogService.GetToolByArtifactPath(artifactPath);
            var response = new Response<TemplateModel>
            {
                Result = template
            };
            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error retrieving tool");
            return StatusCode(500, "An error occurred while retrieving tool");
        }
    }
}
