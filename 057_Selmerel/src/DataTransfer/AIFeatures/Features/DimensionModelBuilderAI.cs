using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class DimensionModelBuilderAI : OpenAiProcessor
{
	private readonly string _modelString;

    /// <summary>
	/// Gets the name of the prompt being used.
	/// </summary>
	protected override string PromptName => "DimensionalModeling";

    public DimensionModelBuilderAI(AiPromptManager manager, string model)
        : base(manager, null, null, "OpenAi")
    {
        _modelString = model;
        base.Sdk.Options.Temperature = 0.0;
        base.Sdk.Options.MaxTokens = 2048;
    }

    /// <summary>
    /// Builds a dimension model from the supplied model, using AI.
    /// </summary>
    public async Task<List<DimModelEntity>> Build()
    {
        (string, string) prompt = base.PromptManager.Get(PromptName, _modelString);
        if (prompt.Item1 == null && prompt.Item2 == null)
        {
            throw new SelmerelApiBadRequestException(Selmerel.Localization.Localizable.Messages.CouldNotLoadPrompt.Text);
        }
        string result = await GetResult(prompt);
        if (string.IsNullOrEmpty(result))
        {
            throw new SelmerelApiBadRequestException(Selmerel.Localization.Localizable.Messages.CouldNotGetResultFromAI.Text);
        }
        return Build(result);
    }

    private List<DimModelEntity> Build(string result)
	{
		// The model is expected to reply with one "Name,Type" pair per line; any line that does
		// not split into exactly two parts, or names no known type, is skipped.
		string[] array = result.Split("\n");
		List<DimModelEntity> list = new List<DimModelEntity>();
		string[] array2 = array;
		foreach (string text in array2)
		{
			string[] array3 = text.Split(",");
			if (array3.Length == 2 && Enum.TryParse<DataModelEntityType>(array3[1], out var entityType))
			{
				list.Add(new DimModelEntity
				{
					Name = array3[0],
					Type = entityType
				});
			}
		}
		return list;
	}
}
