/*
 * Reads, saves, updates and deletes rows of the Fields table, where each row belongs to a resource
 * catalog through its ResourceCatalogId. Lookups either pass a FieldsFilter to the inherited Query
 * or build an Oql SqlQuery that RunQuery executes. Most methods open their own connection and
 * dispose it on return. The DeleteFieldsByArtifactID overloads that take a connection and an
 * optional transaction leave both to the caller. The delete statements write the ids into the SQL
 * text as literal snippets rather than as parameters.
 */
namespace Selmerel.Transfer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Selmerel.Core;
    using Oql;
    public class FieldsPersister : HostDbPersisterWithParams<Fields>
    {
        public FieldsPersister(ICreatesConnection host) : base(host, false, false, true)
        {
        }

        /// <summary>
        /// each field configured for resource catalog
        /// </summary>
        public FieldsPersister(DatabaseInfo databaseInfo) : base(databaseInfo, false, false, true)
        {
        }

        // Method to retrieve a field by Name, DataType, and ResourceCatalogID from the database
        public Fields GetFieldByNameAndDataTypeAndCatalogId(string name, string dataType, long resourceCatalogID)
        {
            // Create a filter with the specified parameters
            var filter = new FieldsFilter
            {
                Name = name,
                DataType = dataType,
                ResourceCatalogId = resourceCatalogID
            };

            using var connection = CreateAndOpenConnection(HostConnectionUsage.Metadata);
            // Returns the first field that matches all three values, or null when none matches.
            return Query(filter, connection)
                .FirstOrDefault();
        }

        public List<Fields> GetFieldByArtifactId(long resourceCatalogID)
        {
            // Create a filter with the specified parameters
            var filter = new FieldsFilter
            {
                ResourceCatalogId = resourceCatalogID
            };

            using var connection = CreateAndOpenConnection(HostConnectionUsage.Metadata);
            return Query(filter, connection).ToList();
        }

        // Retrieves a field item from the database based on the specified field ID.
        public Fields GetItemByFieldId(Guid fieldId)
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            var query = new SqlQuery()
            {
                Select = new SqlSelect(),
            };

            query.Select.AddStar();
            query.From = new SqlFrom(new TableInfo("Fields"), "F");
            // The Guid is compared in its ToString form, which is lower-case hexadecimal with
            // hyphens.
            query.Where.AddBinaryExpression("Id", fieldId.ToString(), SqlBinaryOperatorType.Equal, "F");

            return RunQuery(query, connection)
                .FirstOrDefault();
        }

        // Saves a field in the database.
        public void SaveField(Fields field)
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            Save(field, connection);
        }

        // Updates a field in the database from the given DTO.
        public Fields UpdateField(FieldsDTO fieldsDTO)
        {
            // The entity built from the DTO is the one that gets updated and returned; it is not
            // reread from the database.
            Fields field = new Fields(fieldsDTO);

            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            Update(field, connection);

            return field;
        }

        public void UpdateFieldBulk(List<FieldsDTO> fieldsDTO)
        {
            foreach (FieldsDTO field in fieldsDTO)
            {
                Fields updatedField = new Fields(field);

                // Each DTO gets its own connection, opened and disposed within one pass of the
                // loop.
                using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

                Update(updatedField, connection);
            }
        }

        public void DeleteFieldsByArtifactID(long id)
        {
            // Builds DELETE FROM Fields WHERE ResourceCatalogId = id with the id written into the
            // SQL text; for example, id 42 gives ResourceCatalogId = 42.
            SqlBase GenerateDeleteQuery()
            {
                var deleteStatement = new SqlDelete("Fields");

                var left = new SqlColumn("ResourceCatalogId");
                var right = new SqlSnippetExpression(id.ToString());
                var sqlBinaryOperator = new SqlBinaryOperator(left, right, SqlBinaryOperatorType.Equal);

                var whereClause = new SqlWhere()
                {
                    Expression = sqlBinaryOperator
                };

                deleteStatement.Where = whereClause;

                return deleteStatement;
            }

            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            // DbInfo turns the statement into SQL text, which then runs on the connection opened
            // above.
            var query = DbInfo.GenerateSql(GenerateDeleteQuery());
            Provider.ExecuteNonQuery(query, connection);
        }


        public void DeleteFieldsByArtifactID(long[] ids, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlBase GenerateDeleteQuery(long[] ids)
            {
                var deleteStatement = new SqlDelete("Fields");
                var left = new SqlColumn("ResourceCatalogId");

                var right = new SqlSnippetExpression("('')"); // if no IDs, return none

                // A null array throws here, before any SQL is built.
                if (ids.Length != 0)
                {
                    // For example, ids {4, 7} give the list (4,7), so the statement removes the
                    // fields of both catalogs.
                    var idList = "(" + string.Join(",", ids) + ")";
                    right = new SqlSnippetExpression(idList);
                }

                var sqlBinaryOperator = new SqlBinaryOperator(left, right, SqlBinaryOperatorType.In);

                var whereClause = new SqlWhere()
                {
                    Expression = sqlBinaryOperator
                };

                deleteStatement.Where = whereClause;

                return deleteStatement;
            }

            var query = DbInfo.GenerateSql(GenerateDeleteQuery(ids));
            // Runs on the caller's connection and transaction; this method neither opens nor
            // disposes them.
            Provider.ExecuteNonQuery(query, connection, transaction);
        }

        public void DeleteFieldsByArtifactID(long id, IDbConnection connection, IDbTransaction transaction = null)
        {
            // Builds the same statement as the overload without a connection, but runs it on the
            // caller's connection and optional transaction.
            SqlBase GenerateDeleteQuery()
            {
                var deleteStatement = new SqlDelete("Fields");

                var left = new SqlColumn("ResourceCatalogId");
                var right = new SqlSnippetExpression(id.ToString());
                var sqlBinaryOperator = new SqlBinaryOperator(left, right, SqlBinaryOperatorType.Equal);

                var whereClause = new SqlWhere()
                {
                    Expression = sqlBinaryOperator
                };

                deleteStatement.Where = whereClause;

                return deleteStatement;
            }

            var query = DbInfo.GenerateSql(GenerateDeleteQuery());
            Provider.ExecuteNonQuery(query, connection, transaction);
        }
    }
}
