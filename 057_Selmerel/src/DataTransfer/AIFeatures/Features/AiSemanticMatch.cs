using Selmerel.Core;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class AiSemanticMatch : OpenAiProcessor
{
	public AiSemanticMatch(AiPromptManager manager) : base(manager, null, null, "OpenAi")
	{
	}

	/// <summary>
	/// Gets the name of the prompt being used.
	/// </summary>
	protected override string PromptName => "SemanticMatch";

	/// <summary>
	/// Builds a map between the supplied source and target fields.
	/// </summary>
	public async Task<Mapper[]> MatchFields(IEnumerable<string> sources, IEnumerable<string> targets)
	{
      // Source and target names are each joined with commas into a single prompt argument, so a
      // name that itself contains a comma reaches the model as two names.
      string result = await GetResult(this.PromptManager.Get(this.PromptName, sources.ToDelimitedString(","), targets.ToDelimitedString(",")));
      return OpenAiProcessor.BuildMapFromResult(result);
    }
}
