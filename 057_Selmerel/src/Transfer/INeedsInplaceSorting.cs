/*
 * Ordered-input item with a settable bool array of in-place sort flags.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface INeedsInplaceSorting : IRequiresOrderedInput
    {
        bool[] PerformInplaceSort { get; set; }
    }
}
