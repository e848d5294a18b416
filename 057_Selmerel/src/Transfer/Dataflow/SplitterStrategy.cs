/*
 * Two lowercase splitter strategies, best as 0 and random as 1, with capitalised descriptions.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SplitterStrategy
    {
        [EnumDescription("Best")]
        best,
        [EnumDescription("Random")]
        random,
    }
}
