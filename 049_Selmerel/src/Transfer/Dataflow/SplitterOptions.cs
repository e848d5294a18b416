/*
 * Settings read by TextSplitter2: SplitterType picks its splitting strategy and TokenLength sets
 * the piece size for fixed-length splits, with sentence splitting as the default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class SplitterOptions : IVerifiable
{
    [Parameterize(10)]
    public  string ConnectionName { get; set; } = string.Empty;

    [Parameterize(11)]
    public  SplitterType SplitterType { get; set; } = SplitterType.Sentence;

    [Parameterize(12)]
    public  int TokenLength { get; set; } = 1000;
    
    [Parameterize(13)]
    public  int MaxCharacters { get; set; } = 4000;

    public void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {

    }
}
