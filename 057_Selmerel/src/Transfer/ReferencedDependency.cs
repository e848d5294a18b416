/*
 * Pairs a chain item with dependent indexes, empty by default; NullDependency is one shared empty
 * instance.
 */
using System;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class ReferencedDependency
{
    public DataflowChainItemBase ChainItem { get; set; }
    public int[] DependentIndexes { get; set; } = Array.Empty<int>();
    public static ReferencedDependency NullDependency = new();
}
