/*
 * Runs the prompt once for each data item in turn, awaiting each call before starting the next,
 * and adds every result to the shared context.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.Processor;

internal class PromptRunChainingStrategy : PromptRunStrategy
{
    public PromptRunChainingStrategy(Prompt prompt, PromptRunContext context) : base(prompt, context)
    {
    }

    protected override async Task PerformRunAsync(PromptRunInfo info)
    {
        foreach (var (item, idx) in info.Data.Select((item, idx) => (item, idx)))
        {
            // StartIndex is the item's zero-based position within this run's Data; it is not
            // offset by the incoming StartIndex.
            var runInfoForItem = new PromptRunInfo(info) { Data = [item], StartIndex = idx };
            var result = await ResolveAndRun(runInfoForItem);
            Context.AddCompletedPrompt(result);
        }
    }
}
