/*
 * Stores items for a vector store interface in a PostgreSQL table with a uuid id key and a text
 * column vector_json, and ranks them by PostgreSQL full-text search over that text. Construction
 * enables the vector extension and creates the configured table if it is missing. Indexes are
 * plain tables, created, listed and dropped through the provider taken from the DatabaseInfo.
 * Delete and Search act on the table named at construction, whatever name CreateIndex or
 * DeleteIndex received.
 */
using Selmerel.Core;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;

namespace Selmerel.Database;

public class PostgresqlVectorProvider : Processor, IVectorDbProvider2
{
	private readonly DatabaseInfo _dbInfo;
	private readonly string _tableName;

    /// <summary>
    /// Re-read from the DatabaseInfo on every use, so it needs _dbInfo to be assigned first, as the
    /// constructor does.
    /// </summary>
    private IDbProvider _dbProvider => _dbInfo.GetProvider();

    public PostgresqlVectorProvider(DatabaseInfo dbInfo, string tableName)
    {
        _dbInfo = dbInfo;
		_dbProvider.ExecuteNonQuery("CREATE EXTENSION IF NOT EXISTS vector", _dbInfo);
        _tableName = tableName;

		CreateTable(_tableName);
    }

	public bool TestConnection()
	{
        try
        {
			// Opening a connection and disposing it at once is the whole test; any failure is
			// rethrown as DbProviderException, with the original exception kept as the inner
			// exception.
			using (_dbProvider.CreateAndOpenConnection(_dbInfo))
			{
				return true;
			}
        }
        catch (Exception ex)
        {
			throw new DbProviderException(ex.Message, ex);
        }
	}

	public IEnumerable<string> GetIndexes()
	{
		// Lists every table the provider reports for the database, not only the tables created
		// here.
		return _dbProvider.GetTables(_dbInfo).Select(item => item.FullName);
	}

	public void CreateIndex(VectorDbIndex vectorDbIndex)
	{
        CreateTable(vectorDbIndex.Name);
	}

    private void CreateTable(string name)
    {
        // Makes creation idempotent: an existing table is left unchanged, even if its columns
        // differ.
        if (_dbProvider.DoesTableExist(_dbInfo, TableInfo.CreateFromFullName(name)))
		{
			return;
		}

        var sql = @$"CREATE TABLE {name} (id uuid PRIMARY KEY,vector_json TEXT)";
        _dbProvider.ExecuteNonQuery(sql, _dbInfo);
    }

	public void DeleteIndex(string name)
	{
		_dbProvider.ExecuteNonQuery($"DROP TABLE {name}", _dbInfo);
	}

	public void Write(IReadOnlyList<Vector> vectors, VectorDbWriteMode writeMode = VectorDbWriteMode.Insert)
	{
	}

	public void Delete(IReadOnlyList<string> ids)
	{
        using (NpgsqlConnection conn = (NpgsqlConnection)_dbProvider.CreateAndOpenConnection(_dbInfo))
        using (NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;

			// Each id is parsed as a Guid and written back in standard form as a quoted literal.
			// An id that is not a Guid throws FormatException before the command runs, so no row
			// is deleted.
			var stringIds = string.Join(",", ids.Select(id => $"'{Guid.Parse(id)}'"));
            command.CommandText = $"DELETE FROM {_tableName} WHERE id::uuid IN ({stringIds})";
            command.ExecuteNonQuery();
        }
	}

	public IReadOnlyList<IVectorMatchedItem> Search(VectorDbQuery query)
	{
		// Returns only rows whose text matches the query under the English configuration, highest
		// ts_rank first and at most TopK of them; the query text goes in as a parameter, while
		// TopK is inserted into the SQL directly.
		var sql = $@"
SELECT id, ts_rank(to_tsvector('english', vector_json), to_tsquery('english', @query)) AS rank
FROM {_tableName}
WHERE to_tsvector('english', vector_json) @@ to_tsquery('english', @query)
ORDER BY ts_rank(to_tsvector('english', vector_json), to_tsquery('english', @query)) DESC
LIMIT {query.TopK}";

        using (var connection = _dbInfo.CreateAndOpenConnection())
        using (var command = _dbProvider.CreateCommand(sql, connection, (IDbTransaction)null))
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = "query";
            // A null query is sent as DBNull.
            parameter.Value = (object)query.Query ?? DBNull.Value;
            command.Parameters.Add(parameter);

            using (var reader = _dbProvider.ExecuteReader(command, connection, null))
            {
                var result = new List<IVectorMatchedItem>();
                while (reader.Read())
                {
                    string id = reader["id"].ToString();
                    // The uuid id is read back as text, and the rank is converted to double for
                    // Score.
                    double score = Convert.ToDouble(reader["rank"]);
                    result.Add(new MatchedItem { Id = id, Score = score });
                }
                return result;
            }
        }
    }
}
