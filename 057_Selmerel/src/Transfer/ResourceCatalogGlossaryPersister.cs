/*
 * Reads, writes and deletes rows of the ResourceCatalogGlossary link table, which ties a glossary
 * entry to a resource catalog artifact or to one of its fields. Lookups fill a
 * ResourceCatalogGlossaryFilter and pass it to the base Query. Single-row saves, deletes and
 * updates open their own connection. The two delete-by-artifact overloads instead run generated
 * DELETE SQL on a connection and optional transaction supplied by the caller, so they can take
 * part in a larger unit of work.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    public class ResourceCatalogGlossaryPersister : HostDbPersisterWithParams<ResourceCatalogGlossary>
    {
        public ResourceCatalogGlossaryPersister(ICreatesConnection host) : base(host, false, false, true)
        {
        }
        public ResourceCatalogGlossaryPersister(DatabaseInfo databaseInfo) : base(databaseInfo, false, false, true)
        {
        }
        public ResourceCatalogGlossary GetItemByGlossaryIdAndArtifactId(long glossaryId, long artifactId, System.Guid? fieldId = null)
        {
            var filter = new ResourceCatalogGlossaryFilter()
            {
                ResourceCatalogArtifactId = artifactId,
                GlossaryId = glossaryId,
                ElementType = fieldId is null ? "ResourceCatalogArtifact" : "Field",
                FieldId = fieldId
            };
            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ApiProcessing);
            // Returns null when no link matches; when several match, the first one the query
            // returns is used.
            return Query(filter, connection).FirstOrDefault();
        }
        public ResourceCatalogGlossary GetItemByFieldIdAndArtifactId(System.Guid? fieldId, long artifactId)
        {
            // With no field id there is nothing to look up, so null is returned without opening a
            // connection.
            if (fieldId is null)
                return null;

            // Neither GlossaryId nor ElementType is set here, so the match is on artifact and
            // field alone.
            var filter = new ResourceCatalogGlossaryFilter()
            {
                ResourceCatalogArtifactId = artifactId,
                FieldId = fieldId,
            };
            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ApiProcessing);
            return Query(filter, connection).FirstOrDefault();
        }
        public List<ResourceCatalogGlossary> GetItemsByGlossaryId(long glossaryId)
        {
            var filter = new ResourceCatalogGlossaryFilter()
            {
                GlossaryId = glossaryId,
            };
            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ApiProcessing);
            return Query(filter, connection).ToList();
        }
        public void SaveArtifactGlossary(ResourceCatalogGlossary artifactGlossary, bool overWrite = true)
        {
            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            Save(artifactGlossary, connection);
        }

        public int DeleteArtifactGlossary(ResourceCatalogGlossary artifactGlossary)
        {
            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ApiProcessing);
            // The returned count comes from the base Delete.
            var retVal = Delete(artifactGlossary, connection);
            return retVal;
        }

        public void DeleteArtifactGlossaryByArtifactID(long[] ids, IDbConnection connection, IDbTransaction transaction = null)
        {
            // The local function builds DELETE FROM ResourceCatalogGlossary WHERE
            // ResourceCatalogArtifactId IN (...), writing the ids straight into the SQL text.
            SqlBase GenerateDeleteQuery(long[] ids)
            {
                var deleteQuery = new SqlDelete("ResourceCatalogGlossary");
                var column = new SqlColumn(nameof(ResourceCatalogGlossary.ResourceCatalogArtifactId));

                // An empty array gives the IN list (''), so the statement never has an empty list.
                var idOperand = new SqlSnippetExpression("('')");
                if (ids.Length > 0)
                {
                    // For example, ids {4, 9} give "(4,9)".
                    string idListString = "(" + string.Join(",", ids) + ")";
                    idOperand = new SqlSnippetExpression(idListString);
                }

                var expression = new SqlBinaryOperator(column, idOperand, SqlBinaryOperatorType.In);
                var whereClause = new SqlWhere()
                {
                    Expression = expression
                };

                deleteQuery.Where = whereClause;
                return deleteQuery;
            }
            var query = DbInfo.GenerateSql(GenerateDeleteQuery(ids));
            // Runs on the caller's connection and transaction; this method neither opens nor
            // commits them.
            Provider.ExecuteNonQuery(query, connection, transaction);
        }

        public void DeleteArtifactGlossaryByArtifactID(long id, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlBase GenerateDeleteQuery()
            {
                var deleteQuery = new SqlDelete("ResourceCatalogGlossary");
                var column = new SqlColumn(nameof(ResourceCatalogGlossary.ResourceCatalogArtifactId));
                
                // The id is written into the SQL text, so 12 gives ResourceCatalogArtifactId = 12.
                var idOperand = new SqlSnippetExpression(id.ToString());
                var expression = new SqlBinaryOperator(column, idOperand, SqlBinaryOperatorType.Equal);
                var whereClause = new SqlWhere
                {
                    Expression = expression
                };

                deleteQuery.Where = whereClause;
                return deleteQuery;
            }
            var query = DbInfo.GenerateSql(GenerateDeleteQuery());
            Provider.ExecuteNonQuery(query, connection, transaction);
        }

        public long UpdateArtifactGlossary(ResourceCatalogGlossary artifactGlossary, ResourceCatalogGlossary oldArtifactGlossary)
        {
            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            // The new object takes the old row's Id, so Update writes over that row. This also
            // changes the caller's artifactGlossary object.
            artifactGlossary.Id = oldArtifactGlossary.Id;
            var result = Update(artifactGlossary, connection);
            return result;
        }
    }
}
