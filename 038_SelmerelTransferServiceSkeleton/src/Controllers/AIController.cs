/*
 * Exposes AI-backed helper operations under api/AiCommand by forwarding each request body to an
 * AiCommands instance, plus management of stored AI prompts through AiPromptsInfoManager. Both
 * helpers are built in the constructor from the tenant's Server, and the AI prompt manager also
 * receives that server's AiCacheManager. Most actions are a single awaited pass-through with no
 * handling of their own. The map-building and CAPI-building actions first check a cancellation
 * flag carried in the request body and return early if it is already set. Prompt add and update
 * calls go through the base class RunAsyncV helper, while the prompt reads run on the thread pool.
 */
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.DataTransfer;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

/// <summary>
/// ASP.NET Core requires every stacked Authorize policy to pass, so a caller must satisfy both this
/// one and the basic-auth policy below.
/// </summary>
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Route("api/AiCommand")]
[ApiController]
public class AIController : ApiControllerBaseWithTenant
{
	/// <summary>
	/// The field has the same name as its type, so inside this class "AiCommands" refers to this
	/// instance. It is built once per controller instance, which ASP.NET Core creates per request.
	/// </summary>
	private readonly AiCommands AiCommands;

	private readonly AiPromptsInfoManager _aiPromptsInfoManager;

	public AIController(IProvidesHost tenantService, ServiceProvider serviceProvider)
		: base(tenantService, serviceProvider)
	{
		// base.Server is read here, so the base constructor must already have resolved the
		// tenant's server from tenantService and serviceProvider.
		AiPromptManager aiPromptManager = AiPromptManager.Build(base.Server, base.Server.AiCacheManager);
		AiCommands = new AiCommands(aiPromptManager);
		_aiPromptsInfoManager = new AiPromptsInfoManager(base.Server);
	}

	/// <summary>
	/// Generates an SQL query based on the provided natural language context using the AI model.
	/// </summary>
	/// <param name="naturalLanguageSqlContext">The context containing the natural language input, object mapping, and other related information.</param>
	/// <returns>An ActionResult containing the generated SQL query as a string.</returns>
	[HttpPost("generateSqlWithNaturalLanguage")]
	public async Task<ActionResult<string>> GenerateSqlWithNaturalLanguage([FromBody] NaturalLanguageSqlContext naturalLanguageSqlContext)
	{
		return await AiCommands.GenerateSqlWithNaturalLanguage(naturalLanguageSqlContext);
	}

	[HttpPost("inferRelationships")]
	public async Task<ActionResult<List<ForeignKeyResponse>>> InferRelationshipsThroughGPT([FromBody] List<DataModelEntityAI> entities)
	{
		return await AiCommands.InferRelationshipsThroughGPT(entities);
	}

	[HttpPost("buildDimensionalModel")]
	public async Task<ActionResult<List<DimModelEntity>>> BuildDimensionalModel([FromBody] string model)
	{
		return await AiCommands.BuildDimensionalModel(model);
	}
	
	/// <summary>
	/// hasHeader is bound from the route segment and sampleLines from the JSON body.
	/// </summary>
	[HttpPost("detectFieldLengths/{hasHeader}")]
    public async Task<IEnumerable<int>> DetectFieldLengths ([FromBody] List<string> sampleLines, bool hasHeader) =>
                                              await AiCommands.DetectFieldLengths (sampleLines, hasHeader);


	[HttpPost("buildMapsUsingAI")]
	public async Task<Mapper[]> BuildMapsUsingAI([FromBody] MapsModel model)
	{
		// Only the request-aborted token is handed on, so a client disconnect can cancel the AI
		// call. The body's CancellationTokenSource is looked at once, here.
		var cancelToken = HttpContext.RequestAborted;
		if (model.CancellationTokenSource.IsCancellationRequested)
		{
			// An already-cancelled request yields an empty array rather than null, so the caller
			// still receives an empty JSON list.
			return Array.Empty<Mapper>();
		}
		var response = await AiCommands.BuildMapsUsingAI(model, cancelToken);
		return response;
	}

	/// <summary>
	/// Only Sources and Targets are taken from MapsModel. Its cancellation source is not checked,
	/// unlike BuildMapsUsingAI.
	/// </summary>
	[HttpPost ("matchFieldsUsingAI")]
	public async Task<Mapper[]> MatchFieldsUsingAI ([FromBody] MapsModel model) =>
		await AiCommands.MatchFieldsUsingAI (model.Sources, model.Targets);
	
	[HttpPost("buildBulkFilterExpression")]
    public async Task<string> BuildBulkFilterExpression ([FromBody] string userPrompt) =>
        await AiCommands.BuildBulkFilterExpression (userPrompt);

    [HttpPost("buildRegex")]
    public async Task<string> BuildRegex ([FromBody] string document) =>
                                                                  await AiCommands.BuildRegex (document);
    
    [HttpPost ("detectFixedLengthFieldMarkers")]
    public async Task<string> DetectFixedLengthFieldMarkers ([FromBody] string data) =>
        await AiCommands.DetectFixedLengthFieldMarkers (data);

    [HttpPost("detectFieldDomain")]
    public async Task<Mapper[]> DetectFieldDomain ([FromBody] FieldDomainModel model) =>
        await AiCommands.DetectFieldDomain (model.CandidateTypes, model.Data);
    
    [HttpPost("detectDocumentType")]
	public async Task<string> DetectDocumentType([FromBody] DocumentTypeModel model) => await AiCommands.DetectDocumentType(model.CandidateTypes, model.Document);

    [HttpPost("detectDelimiter")]
	public async Task<DelimiterDetectionModel> DetectDelimiter([FromBody] string fileText) => await AiCommands.DetectDelimiter(fileText);

    /// <summary>
    /// All three inputs come from route segments. With ApiController, a tables segment that is not
    /// an integer fails model binding and gets an automatic 400 response.
    /// </summary>
    [HttpGet ("generateOLTPScript/{industry}/{tables}/{provider}")]
    public async Task<ActionResult<string>> GenerateOLTPScript (string industry, int tables, string provider) =>
        await AiCommands.GenerateOLTPScript (industry, tables, provider);

    [HttpPost("detectRmTemplate")]
    public async Task<ActionResult<List<AutoLayoutRegionModel>>> DetectRmTemplate([FromBody] DocumentTemplateDetectorContext documentTemplateDetectorContext) => await AiCommands.DetectRmTemplate(documentTemplateDetectorContext);

    /// <summary>
    /// Builds the layout context using the generated mappings and calculated widths.
    /// </summary>
    /// <returns>Returns the LayoutContext</returns>
    [HttpPost("buildLayoutContext")]
    public async Task<LayoutContextBuilderResult> BuildLayoutContext ([FromBody] List<string> headers)
    => await AiCommands.BuildLayoutContext(headers);

  
	[HttpPut("updateAiPrompt")]
	public async Task<ActionResult> UpdateAiPrompt([FromBody] AIPromptInfo aiPrompt)
	{
		// The manager call returns no value, so the base helper wraps it into a bodiless
		// ActionResult.
		return await RunAsyncV(() => _aiPromptsInfoManager.UpdateAiPrompt(aiPrompt));
	}

	[HttpGet("getAiPrompt/{promptName}")]
	public async Task<AIPromptInfo> GetAiPrompt(string promptName)
	{
		// The synchronous lookup is pushed to the thread pool with Task.Run so that it can be
		// awaited.
		return await Task.Run(() => _aiPromptsInfoManager.GetPromptByName(promptName));
	}

	[HttpGet("getAllAiPrompts")]
	public async Task<List<AIPromptInfo>> GetAllAiPrompts()
	{
		return await Task.Run(() => _aiPromptsInfoManager.GetAllAiPrompts());
	}

	[HttpPost("addAiPrompt")]
    public async Task<ActionResult> AddAiPrompt([FromBody] AIPromptInfo aiPrompt)
    {
        return await RunAsyncV(() => _aiPromptsInfoManager.AddAiPrompt(aiPrompt));
    }
    
    [HttpPost("buildCapiUsingAI")]
    public async Task<CapiBuilderResponse> BuildCapiUsingAI([FromBody] CapiEndpoints endpoints)
    {
        if (endpoints.CapiRequest.CancellationTokenSource.IsCancellationRequested)
        {
            // Returning null for a plain object result type makes ASP.NET Core's default formatter
            // send 204 No Content.
            return null;
        }

        var response = await AiCommands.BuildCapi(endpoints);
        return response;
    }
    
    [HttpPost("getEndpointsUsingAI")]
    public async Task<CapiEndpointsResponse> GetEndpointsUsingAI([FromBody] CapiRequest request)
    {
        if (request.CancellationTokenSource.IsCancellationRequested)
        {
            return null;
        }

        var response = await AiCommands.GetCapiEndpointsUsingAI(request).ConfigureAwait(false);
        return response;
    }

    [HttpGet("capiBuilderProgress")]
    public async Task<CapiBuilderState> GetCapiBuilderProgress()
    {
        // Takes no input and reports the CapiBuilderState that AiCommands exposes.
        return await AiCommands.CapiBuilderProgress();
    }
}
