/*
 * Adds vector-index script generation and indexer listing to a database provider, each taking
 * DatabaseInfo.
 */
using System.Collections.Specialized;
using IEnumerator = System.Collections.IEnumerator;

namespace Selmerel.Core;

public interface ISupportVectorIndexing : IDbProvider, IDbDriverSetting
{
    string GetVectorIndexingScript(Table table, DatabaseInfo dbInfo);

    StringCollection GetAvailableIndexers(DatabaseInfo dbInfo);
}
