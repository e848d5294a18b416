/*
 * Runs the prompt a single time against all data items together and adds the one result to the
 * shared context.
 */
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.Processor;

internal class PromptRunOnceStrategy : PromptRunStrategy
{
    public PromptRunOnceStrategy(Prompt prompt, PromptRunContext context) : base(prompt, context)
    {
    }

    protected override async Task PerformRunAsync(PromptRunInfo info)
    {
        var res = await ResolveAndRun(info);

        Context.AddCompletedPrompt(res);
    }
}
