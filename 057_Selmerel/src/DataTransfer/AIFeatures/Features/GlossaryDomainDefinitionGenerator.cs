/*
 * Sends a set of glossary terms to an AI model and parses its JSON reply into a domain description
 * DTO.
 */
using System.Text.Json;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class GlossaryDomainDefinitionGenerator : OpenAiProcessor
{

	protected override string PromptName => "GlossaryDomainDefinitionGenerator";

	public GlossaryDomainDefinitionGenerator(AiPromptManager promptManager, AiSdk sdk = null)
		: base(promptManager, sdk, null, "OpenAi")
	{
		base.Sdk.Options.MaxTokens = 2000;
		base.Sdk.Options.Temperature = 0.01;
	}

	public async Task<AIGlossaryDomainDescriptionDTO> Generate(string[] glossaryTerms)
	{
		(string, string) prompt = base.PromptManager.Get(this.PromptName, glossaryTerms);
		string result;
		return JsonSerializer.Deserialize<AIGlossaryDomainDescriptionDTO>(result = await GetResult(prompt));
	}
}
