/*
 * Sends the candidate domains, joined with commas, and a data sample to the FieldDomainDetector
 * prompt, and turns the model's reply into an array of mappings with the shared BuildMapFromResult
 * parser.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class FieldDomainDetector : OpenAiProcessor
{
	private readonly string[] _candidateTypes;

	public FieldDomainDetector(string[] candidateTypes, AiPromptManager manager)
		: base(manager, null, null, "OpenAi")
	{
		_candidateTypes = candidateTypes;
	}

	protected override string PromptName => "FieldDomainDetector";

	public async Task<Mapper[]> Detect(string data)
	{
        string result = await GetResult(
			PromptManager.Get(PromptName, _candidateTypes.ToDelimitedString(","), data));
        return OpenAiProcessor.BuildMapFromResult(result);
	}
}
