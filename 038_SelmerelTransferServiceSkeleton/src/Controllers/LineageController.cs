/*
 * Serves lineage and impact graphs for a tenant. Generate starts graph building in the background
 * and returns at once with a job id and name. The read endpoints forward query-bound arguments to
 * Server through RunAsync. Background failures reach the user through the notification service,
 * not through the HTTP response.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Transfer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Route("api/LineageController")]
[ApiController]
public class LineageController : ApiControllerBaseWithTenant
{
    #region Fields

    /// <summary>
    /// Shared with the background task, which stamps it with the job id and name and uses it to
    /// report failures.
    /// </summary>
    private readonly NotificationService _notificationService;
    /// <summary>
    /// Builds the lineage graph in the background task started by StartGraphGenerationProcess.
    /// </summary>
    private readonly LineageImpactGeneratorService _LineageBuilderService;
    #endregion

    #region Controller

    public LineageController(IProvidesHost tenantService, NotificationService notificationService, LineageImpactGeneratorService lineageGraphBuilderService, ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
    {
        _notificationService = notificationService;
        _LineageBuilderService = lineageGraphBuilderService;
    }

    #endregion

    #region Methods
    /// <summary>
    /// Returns before generation finishes, so the DTO only names the job. Progress and failures
    /// arrive later as notifications.
    /// </summary>
    [HttpGet("Generate")]
    public ActionResult<LineageJobDTO> GenerateGraph()
    {
        try
        {

            // A fresh GUID per call, so two Generate requests never share a job id.
            string jobId = Guid.NewGuid().ToString();
            string jobName = Messages.BuildingLineageGraph.Text;
            StartGraphGenerationProcess(jobId, jobName);

            return new LineageJobDTO()
            {
                JobId = jobId,
                JobName = jobName
            };
        }
        catch (Exception ex)
        {
            // Only errors raised before the background task starts land here. Errors inside the
            // task are sent as notifications instead.
            return BadRequest(ex.Message);
        }
    }

    [HttpGet("GetGraph")]
    public async Task<ActionResult<LineageVisualizer>> GetLineageAndImpact([FromQuery] LineageViewMode mode, [FromQuery] LineageServerInfo dbInfo,
         [FromQuery] string tableName, [FromQuery] string columnName, [FromQuery] LineageGraphMode graphType,
         [FromQuery] bool hideAllTransformations, [FromQuery] string databaseName)
    {
        // The column name comes after databaseName in this call, unlike the order of the action's
        // own parameters.
        return await RunAsync(() => Server.GetLineageAndImpactGraph(mode, dbInfo, tableName, graphType,
            hideAllTransformations, databaseName, columnName));
    }

    [HttpGet("GetGraphUsingPath")]
    public async Task<ActionResult<LineageVisualizer>> GetLineageAndImpactUsingPath([FromQuery] LineageViewMode mode,
        [FromQuery] LineageGraphMode graphType, [FromQuery] bool hideAllTransformations, [FromQuery] string path)
    {
        return await RunAsync(() => Server.GetLineageAndImpactGraphUsingPath(mode, graphType, hideAllTransformations, path));
    }

    [HttpGet("GetServersAndLastRun")]
    public async Task<ActionResult<LineageServerAndLastRunDTO>> GetLineageServersAndLastRun()
    {
        return await RunAsync(() => Server.GetLineageServersAndLastRun());
    }

    [HttpGet("GetDatabases")]
    public async Task<ActionResult<List<string>>> GetLineageDatabases([FromQuery] LineageServerInfo info)
    {
        return await RunAsync(() => Server.GetLineageDatabases(info));
    }

    [HttpGet("GetColumns")]
    public async Task<ActionResult<List<string>>> GetLineageDatabaseColumns([FromQuery] LineageServerInfo info, [FromQuery] string databaseName, [FromQuery] string schema, [FromQuery] string tableName)
    {
        return await RunAsync(() => Server.GetLineageDatabaseColumns(info, databaseName, schema, tableName));
    }
    #endregion

    #region private method
    /// <summary>
    /// Fire-and-forget: the task returned by Task.Run is never awaited, so the request thread does
    /// not wait for generation.
    /// </summary>
    private void StartGraphGenerationProcess(string jobId, string jobName)
    {
        Task.Run(async () =>
        {
            try
            {
                // Set before GenerateLineageGraph runs, so any notification sent during
                // generation, or from the catch below, has the job id and name in place.
                _notificationService.JobId = jobId;
                _notificationService.JobName = jobName;
                _LineageBuilderService.GenerateLineageGraph();
            }
            catch (Exception e)
            {
                // On failure the user gets a Failed event with Progress 0, and the exception
                // message becomes the Data.
                var result = new EventProgressDTO<string>()
                {
                    Data = e.Message,
                    Status = EventProgressStatus.Failed,
                    Progress = 0

                };

                await _notificationService.SendNotificationToUser(result);
            }

        });
    }
    #endregion
}
