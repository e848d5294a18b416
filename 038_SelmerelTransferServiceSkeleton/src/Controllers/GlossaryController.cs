/*
 * Serves glossary reads, writes and AI-generated suggestions under api/Glossary, passing each
 * action to a GlossaryManager through the base class's RunAsync. The constructor builds an
 * AiPromptManager from Server and its AiCacheManager and hands it to a new GlossaryManager, so
 * each controller instance has its own pair. Delete, update and save also pass the caller's
 * identity name, read from the current HttpContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using AI = Selmerel.DataTransfer.AIFeatures;
using Selmerel.ApiFramework.Services;
using Microsoft.AspNetCore.Authorization;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Route("api/Glossary")]
[ApiController]
public class GlossaryController : ApiControllerBaseWithTenant
{
    private readonly IHttpContextAccessor _ContextAccessor;
    private readonly GlossaryManager _glossaryManager;

    public GlossaryController(IHttpContextAccessor contextAccessor, IProvidesHost tenantService, ServiceProvider serviceProvider) 
        : base(tenantService, serviceProvider)
    {
        _ContextAccessor = contextAccessor;

        // Server comes from the base constructor, which has already run by this point. The prompt
        // manager must exist first because GlossaryManager takes it as an argument.
        var aiPromptMgr = Selmerel.DataTransfer.AIFeatures.AiPromptManager.Build(Server, Server.AiCacheManager);
        _glossaryManager = new GlossaryManager(Server, aiPromptMgr);
    }

    [HttpGet("GlossaryItem/All")]
    public async Task<ActionResult<List<Glossary>>> GetAllGlossaryItem() 
        => await RunAsync(() => _glossaryManager.GetAllGlossaryItem());

    /// <summary>
    /// POST is used so that both term and domain arrive in the DTO body; [ApiController] infers
    /// body binding for this complex parameter.
    /// </summary>
    [HttpPost("GlossaryItem/Term")]
    public async Task<ActionResult<Glossary>> GetGlossaryItemByTermAndDomain(GlossaryByTermAndDomainDTO obj) 
        => await RunAsync(() => _glossaryManager.GetGlossaryItemByTermAndDomain(obj.GlossaryTerm, obj.Domain));

    [HttpGet("GlossaryItem/{id}")]
    public async Task<ActionResult<Glossary>> GetGlossaryItemById(long id) 
        => await RunAsync(() => _glossaryManager.GetGlossaryItemById(id));

    /// <summary>
    /// DELETE with a JSON array body; the array is copied into a List before it reaches the
    /// manager.
    /// </summary>
    [HttpDelete("GlossaryItem")]
    public async Task<ActionResult<string>> DeleteGlossaryItems([FromBody] Glossary[] glossaries) 
        => await RunAsync(() => _glossaryManager.DeleteGlossaryItems(glossaries.ToList(), GetUsername()));
    
    [HttpPut("GlossaryItem")]
    public async Task<ActionResult<Glossary>> UpdateGlossaryItem([FromBody] Glossary model) 
        => await RunAsync(() => _glossaryManager.UpdateGlossaryItem(model, GetUsername()));

    [HttpPost("GlossaryItem")]
    public async Task<ActionResult<Glossary>> SaveGlossaryItem([FromBody] Glossary model) 
        => await RunAsync(() => _glossaryManager.SaveGlossaryItem(model, GetUsername()));

    [HttpPost("AiGlossary")]
    public async Task<ActionResult<AIGlossaryDomainDescriptionDTO>> GetAIDomainAndDescription(string[] terms)
        => await RunAsync(() => _glossaryManager.GetAIDomainAndDescription(terms));
    
    [HttpPost("AiGlossaryDomain")]
    public async Task<ActionResult<AIGlossaryDomainDTO>> GenerateDomainsUsingAI([FromBody] string term)
        => await RunAsync(() => _glossaryManager.GenerateGlossaryDomainsUsingAI(term));
    
    /// <summary>
    /// The Glossary parameter has no attribute, but as a complex type under [ApiController] it is
    /// read from the body.
    /// </summary>
    [HttpPost("AiGlossaryDefinition")]
    public async Task<ActionResult<AIGlossaryDefinitionDTO>> GenerateDefinitionsUsingAI(Glossary term)
        => await RunAsync(() => _glossaryManager.GenerateGlossaryDefinitionUsingAI(term));

    /// <summary>
    /// Returns null when there is no current HttpContext or no identity, and the write actions pass
    /// that null on as the username.
    /// </summary>
    private string? GetUsername() => _ContextAccessor.HttpContext?.User.Identity?.Name;
}
