/*
 * Holds the settings for splitting text into chunks: the split method, chunk size and overlap, a
 * single separator and a list of separators, tokens per chunk, number of chunks and a shared
 * connection name, each exposed through a Parameterize attribute.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class SplitTextOptions : IVerifiable
{
    [Parameterize(32)]
    public SplitMethod SplitMethod { get; set; }

    [Parameterize(34)]
    public int ChunkSize { get; set; } = 1_000;

    [Parameterize(36)]
    public int ChunkOverlap { get; set; } = 0;

    [Parameterize(39)]
    public string Separator { get; set; } = ".";

    /// <summary>
    /// The default value holds two quoted separators, a comma and a period, in the format the
    /// description asks for.
    /// </summary>
    [Parameterize(42, Description = "Enter a comma separated list of strings, where " +
                                    "each separator is enclosed in double quotes e.g.(\".\",\",\",\"\\\\n\")")]
    public string ListOfSeparators { get; set; } = "\",\", \".\"";

    [Parameterize(44)]
    public int TokensPerChunk { get; set; } = 5;

    [Parameterize(47)]
    public int NumberOfChunks { get; set; } = 1;

    [Parameterize(50, ValueType = ParameterValueType.SharedConnection)]
    public string SplitterSharedConnection { get; set; } = string.Empty;

    public void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {

    }
}
