/*
 * Contract exposing a settable FilePath, a read-only FileUsage and a CanMoveNext flag.
 */
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    public interface ISupportFileItemData
    {
        FilePath FilePath { get; set; }
        FileUsage FileUsage { get; }
        bool CanMoveNext { get; }
    }
}
