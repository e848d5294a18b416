/*
 * Contravariant contract that turns a SqlBase-derived query into SQL spanning several databases.
 */
#nullable enable

namespace Selmerel.Core.Helpers;

public interface ICrossDbQueryHelper<in T> where T : SqlBase
{
    string GenerateSqlAcrossDb(T query, IReadOnlyList<DatabaseInfo> dbInfos);
}
