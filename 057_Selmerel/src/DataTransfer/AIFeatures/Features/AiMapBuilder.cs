/*
 * Asks the model to pair source fields with target fields. BuildMap fills the "MapBuilder" prompt
 * with the source names, the target names and sample source rows, sends it under the model's
 * cancellation token, and converts the reply with BuildMapFromResult.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class AiMapBuilder : OpenAiProcessor
{
    public AiMapBuilder(AiPromptManager manager) : base(manager)
    {
    }

    protected override string PromptName => "MapBuilder";

    public async Task<Mapper[]> BuildMap(MapsModel model)
    {
        // Only Sources and Targets are checked here; SourceFieldsData is used below without a
        // check.
        if (model.Sources == null || model.Targets == null)
        {
            throw new CPException(Localizable.Messages.SourceOrTargetCannotBeEmpty.Text);
        }

        var result = await GetResult(PromptManager.Get(
            PromptName,
            model.Sources.ToDelimitedString(),
            model.Targets.ToDelimitedString(),
            GetFlattenedListsEnclosedInCurlyBrackets(model.SourceFieldsData).ToDelimitedString()
        ), new() { Token = model.CancellationTokenSource.Token });

        // Cancellation or a blank reply returns an empty array instead of attempting to parse.
        if (model.CancellationTokenSource.IsCancellationRequested || string.IsNullOrWhiteSpace(result))
        {
            return [];
        }

        return BuildMapFromResult(result);
    }

    /// <summary>
    /// Each inner sequence becomes one braced string: [["1","x"],["2","y"]] becomes "{1,x}" and
    /// "{2,y}", which the caller then joins with ToDelimitedString.
    /// </summary>
    private IEnumerable<string> GetFlattenedListsEnclosedInCurlyBrackets(IEnumerable<IEnumerable<string>> sourceFieldsData) =>
        sourceFieldsData.Select(innerEnumerable => innerEnumerable.ToList())
            .Select(list => "{" + string.Join(",", list) + "}")
            .ToList();
}
