/*
 * Serves client version information from the injected AppConfig to anonymous callers at
 * MultiTenant/Version. A missing latest or minimum version falls back to 1.0.0, while the
 * installer URL passes through as configured. Any exception is logged and answered with a 500
 * plain-text message.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace MultitenantLandlordService.Controllers;

[Route("MultiTenant")]
[ApiController]
public class VersionController : ControllerBase
{
    private readonly ILogger<VersionController> _logger;
    private readonly AppConfig _appConfig;

    public VersionController(
        ILogger<VersionController> logger,
        AppConfig appConfig)
    {
        _logger = logger;
        _appConfig = appConfig;
    }

    [HttpGet("Version")]
    [AllowAnonymous]
    public ActionResult<ServerVersionResponse> GetVersion()
    {
        try
        {
            // Example: with MinimumClientVersion unset and LatestClientVersion set to 2.3.0, the
            // response reports latest 2.3.0 and minimum 1.0.0.
            var response = new ServerVersionResponse
            {
                LatestClientVersion = _appConfig.LatestClientVersion ?? "1.0.0",
                MinimumClientVersion = _appConfig.MinimumClientVersion ?? "1.0.0",
                ClientInstallerUrl = _appConfig.ClientUpdateUrl
            };
            
            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error retrieving version information");
            return StatusCode(500, "An error occurred while retrieving version information");
        }
    }
}
