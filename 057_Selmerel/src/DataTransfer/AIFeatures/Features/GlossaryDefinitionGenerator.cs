/*
 * Asks an AI model to define a glossary term within the term's domain and parses the JSON reply
 * into a definition DTO.
 */
using System.Text.Json;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class GlossaryDefinitionGenerator : OpenAiProcessor
{

	protected override string PromptName => "GlossaryDefinitionGenerator";

	public GlossaryDefinitionGenerator(AiPromptManager promptManager, AiSdk sdk = null)
		: base(promptManager, sdk, null, "OpenAi")
	{
		base.Sdk.Options.MaxTokens = 2000;
		base.Sdk.Options.Temperature = 0.01;
	}

	public async Task<AIGlossaryDefinitionDTO> Generate(Selmerel.Core.Glossary term)
	{
		(string, string) prompt = base.PromptManager.Get(this.PromptName, term.GlossaryTerm, term.Domain);
		string result;
		// System.Text.Json matches property names case-sensitively by default, so the reply's keys
		// must match the DTO's property names exactly.
		return JsonSerializer.Deserialize<AIGlossaryDefinitionDTO>(result = await GetResult(prompt));
	}
}
