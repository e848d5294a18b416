/*
 * Asks an AI model to group the given glossary terms into domains and parses the JSON reply into a
 * domain DTO.
 */
using System.Text.Json;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class GlossaryDomainGenerator : OpenAiProcessor
{
	/// <summary>
	/// Gets the name of the prompt being used.
	/// </summary>
	protected override string PromptName => "GlossaryDomainGenerator";

	/// <inheritdoc cref="OpenAiProcessor.OpenAiProcessor(AiPromptManager)" />
	public GlossaryDomainGenerator(AiPromptManager promptManager, AiSdk sdk = null)
		: base(promptManager, sdk, null, "OpenAi")
	{
		base.Sdk.Options.MaxTokens = 2000;
		base.Sdk.Options.Temperature = 0.01;
	}

	public async Task<AIGlossaryDomainDTO> Generate(string glossaryTerms)
	{
		(string, string) prompt = base.PromptManager.Get(PromptName, glossaryTerms);
		string result = await GetResult(prompt);
		try
		{
			return JsonSerializer.Deserialize<AIGlossaryDomainDTO>(result);
		}
		catch (JsonException)
		{
			// A reply that is not valid JSON is thrown again with the raw model text as the
			// message, so the caller sees what the model returned.
			throw new Exception(result);
		}
	}
}
