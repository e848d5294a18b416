/*
 * Declares two small contracts: one for named items that generate a layout from an AObject value,
 * and one holding a current mapping-group index and a group count.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IGeneratesLayout : INamed
    {
        void GenerateLayout(AObject data);
    }

    public interface IMultiGroupTransformation
    {
        int CurrentMappingGroupIndex { get; set; }
        int MappingGroupCount { get; set; }
    }
}
