using ExtensionAttribute = System.Runtime.CompilerServices.ExtensionAttribute;
using System.Data;

namespace Selmerel.Core;

/// <summary>
/// Bulk upsert. The key columns decide which rows are updated and which are inserted.
/// </summary>
public interface ISupportsBulkUpsert
{
	/// <summary>
	/// Perform a bulk upsert using the provided connection, transaction, and options.
	/// </summary>
	void ExecuteBulkUpsert(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options, string[] keyColumns);
}
