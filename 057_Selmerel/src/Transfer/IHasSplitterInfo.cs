/*
 * Carries a splitter type and a token length, both settable.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public interface IHasSplitterInfo
    {
        public SplitterType SplitterType { get; set; }
        public int TokenLength { get; set; }
    }
}
