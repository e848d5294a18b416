/*
 * Exposes read-only lineage data source info as a string.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface ILineageDataSource
{
    string LineageDataSourceInfo { get; }
}
