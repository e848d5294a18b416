using Selmerel.Core.CommonAIModels;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.AIFeatures.Features;

/// <summary>
/// Detects relationships in a list records.
/// </summary>
public class EntityRelationshipDetector : OpenAiProcessor
{
	private List<DataModelEntityAI> _entities;

	/// <summary>
	/// Gets the name of the prompt being used.
	/// </summary>
	protected override string PromptName => "InferRelationships";

	public EntityRelationshipDetector(AiPromptManager manager, List<DataModelEntityAI> entities)
		: base(manager, null, null, "OpenAi")
	{
		_entities = entities;
	}

	public async Task<List<ForeignKeyResponse>> Detect()
	{
		Sdk.Options.Temperature = 0.0;
		// The entities are serialized to JSON and sent as the single prompt argument.
		string entity = JsonConvert.SerializeObject(_entities);
		string result = await GetResult(PromptManager.Get(PromptName, entity));
		return ParseResultString(result);
	}

	private List<ForeignKeyResponse> ParseResultString(string result)
	{
		string[] lines = result.Split("\n");
		return lines.Where(l => l.Split(" ").Length >= 4).Select(delegate(string line)
		{
			// Each reply line must contain at least four space-separated words (parent, parent
			// field, child, child field). A blank or shorter line, such as a trailing newline,
			// is skipped.
			string[] array = line.Split(" ");
			return new ForeignKeyResponse
			{
				Parent = array[0],
				ParentField = array[1],
				Child = array[2],
				ChildField = array[3]
			};
		}).ToList();
	}
}
