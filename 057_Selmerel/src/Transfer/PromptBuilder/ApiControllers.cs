/*
 * Exposes the prompt-builder operations over HTTP through four controllers, each holding one
 * service passed to its constructor. Every action forwards its bound input to a single service
 * call, awaits it and wraps the result in 200 OK. GetModelById is the one action that picks
 * another status itself, returning 404 when the service finds no model.
 */
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.Transfer.PromptBuilder;

#region API Controllers

/// <summary>
/// ApiController makes the complex request parameters below bind from the JSON body and answers 400
/// on an invalid model state before the action runs; the [controller] token drops the Controller
/// suffix, giving the base path api/LlmModels.
/// </summary>
[ApiController]
[Route("api/[controller]")]
public class LlmModelsController : ControllerBase
{
    private readonly ILlmService _llmService;
    
    public LlmModelsController(ILlmService llmService)
    {
        _llmService = llmService;
    }
    
    [HttpGet]
    public async Task<ActionResult<List<LlmModel>>> GetAvailableModels()
    {
        var models = await _llmService.GetAvailableModelsAsync();
        return Ok(models);
    }
    
    /// <summary>
    /// The id comes from the route; a segment that does not parse as a Guid fails binding, which
    /// ApiController turns into a 400 without calling the service.
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<LlmModel>> GetModelById(Guid id)
    {
        var model = await _llmService.GetModelByIdAsync(id);
        // Both branches are cast because NotFoundResult and OkObjectResult share no type the
        // conditional operator can infer on its own.
        return model == null ? (ActionResult<LlmModel>)NotFound() : (ActionResult<LlmModel>)Ok(model);
    }
    
    [HttpPost("send")]
    public async Task<ActionResult<LlmResponse>> SendPrompt(LlmRequest request)
    {
        var response = await _llmService.SendPromptAsync(request);
        return Ok(response);
    }
}

[ApiController]
[Route("api/[controller]")]
public class PromptTestingController : ControllerBase
{
    private readonly IPromptTestingService _testingService;
    
    public PromptTestingController(IPromptTestingService testingService)
    {
        _testingService = testingService;
    }
    
    [HttpPost("test")]
    public async Task<ActionResult<List<TestResult>>> TestPrompt(TestRequest request)
    {
        var results = await _testingService.TestPromptAsync(request);
        return Ok(results);
    }
    
    [HttpPost("batch-test")]
    public async Task<ActionResult<BatchTestResult>> BatchTestPrompts(BatchTestRequest request)
    {
        var results = await _testingService.BatchTestPromptsAsync(request);
        return Ok(results);
    }
}

[ApiController]
[Route("api/[controller]")]
public class PromptGenerationController : ControllerBase
{
    private readonly IPromptGenerationService _generationService;
    
    public PromptGenerationController(IPromptGenerationService generationService)
    {
        _generationService = generationService;
    }
    
    [HttpPost("generate")]
    public async Task<ActionResult<List<GeneratePromptResult>>> GeneratePrompts(GeneratePromptRequest request)
    {
        var results = await _generationService.GeneratePromptsAsync(request);
        return Ok(results);
    }
}

[ApiController]
[Route("api/[controller]")]
public class EvaluationController : ControllerBase
{
    private readonly IEvaluationService _evaluationService;
    
    public EvaluationController(IEvaluationService evaluationService)
    {
        _evaluationService = evaluationService;
    }
    
    [HttpPost("evaluate")]
    public async Task<ActionResult<EvaluationResult>> EvaluateResponse(EvaluateRequest request)
    {
        var result = await _evaluationService.EvaluateResponseAsync(request);
        return Ok(result);
    }
    
    /// <summary>
    /// The list parameter is bound from a JSON array in the request body.
    /// </summary>
    [HttpPost("batch-evaluate")]
    public async Task<ActionResult<List<EvaluationResult>>> BatchEvaluateResponses(List<EvaluateRequest> requests)
    {
        var results = await _evaluationService.BatchEvaluateResponsesAsync(requests);
        return Ok(results);
    }
}

#endregion
