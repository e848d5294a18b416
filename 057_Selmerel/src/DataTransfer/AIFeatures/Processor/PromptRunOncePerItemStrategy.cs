/*
 * Runs the prompt separately for each data item, one awaited call after another, and adds each
 * result to the shared context.
 */
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.Processor;

internal class PromptRunOncePerItemStrategy : PromptRunStrategy
{
    public PromptRunOncePerItemStrategy(Prompt prompt, PromptRunContext context) : base(prompt, context)
    {
    }

    protected override async Task PerformRunAsync(PromptRunInfo info)
    {
        foreach (var item in info.Data)
        {
            // The copy keeps the incoming StartIndex for every item, so all items share the same
            // value.
            var runInfoForItem = new PromptRunInfo(info) { Data = [item] };
            var result = await ResolveAndRun(runInfoForItem);
            Context.AddCompletedPrompt(result);
        }
    }
}
