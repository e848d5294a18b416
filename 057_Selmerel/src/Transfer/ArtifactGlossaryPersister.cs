/*
 * Reads glossary entries linked to one resource catalog artifact, either linked to the artifact
 * itself or to one of its fields. GetGlossaryItems builds one select over the link table
 * ResourceCatalogGlossary (alias RCG), inner-joined to Glossary (alias GT). It filters by artifact
 * id and element type and runs the query on a connection opened for API processing. The two public
 * methods differ only in the element type string they pass.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    public class ArtifactGlossaryPersister : HostDbPersisterWithParams<ArtifactGlossaryDTO>
    {
        /// <summary>
        /// Table aliases used by the select list, the join keys and the where clause, so renaming
        /// one means changing every use.
        /// </summary>
        private readonly string GlossaryAlias = "GT";
        private readonly string ResourceCatalogGlossaryAlias = "RCG";
        public ArtifactGlossaryPersister(ICreatesConnection host) : base(host, false, false, true)
        {
        }
        public List<ArtifactGlossaryDTO> GetArtifactGlossary(long artifactId)
        {
            // "ResourceCatalogArtifact" picks links made to the artifact itself rather than to one
            // of its fields.
            return GetGlossaryItems(artifactId, "ResourceCatalogArtifact");
        }
        public List<ArtifactGlossaryDTO> GetFieldGlossaryByArtifactId(long artifactId)
        {
            return GetGlossaryItems(artifactId, "Field");
        }
        private List<ArtifactGlossaryDTO> GetGlossaryItems(long artifactId, string elementType)
        {
            SqlQuery sqlQuery = new SqlQuery();
            sqlQuery = AddGlossaryColumns(sqlQuery);
            sqlQuery.From = new SqlFrom(new TableInfo("ResourceCatalogGlossary"), ResourceCatalogGlossaryAlias);

            // Inner join: a link row whose GlossaryId matches no Glossary.Id is left out of the
            // result.
            sqlQuery.AddJoin(BuildGlossaryJoin());
            sqlQuery = AddWhereConditions(sqlQuery, artifactId, elementType);

            using IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ApiProcessing);
            // ToList builds the list while the connection is still open; the connection is
            // disposed when the method returns.
            return RunQuery(sqlQuery, connection).ToList();
        }
        private SqlQuery AddGlossaryColumns(SqlQuery query)
        {
            query.Select.AddColumn("Id", GlossaryAlias);
            query.Select.AddColumn("GlossaryTerm", GlossaryAlias);
            query.Select.AddColumn("GlossaryDescription", GlossaryAlias);
            query.Select.AddColumn("Domain", GlossaryAlias);
            // The link columns follow the glossary columns, so each row carries the term plus the
            // artifact, glossary and field ids it was matched through.
            query.Select.AddColumn("ResourceCatalogArtifactId", ResourceCatalogGlossaryAlias);
            query.Select.AddColumn("GlossaryId", ResourceCatalogGlossaryAlias);
            query.Select.AddColumn("FieldId", ResourceCatalogGlossaryAlias);
            return query;
        }
        private SqlQuery AddWhereConditions(SqlQuery query, long artifactId, string elementType)
        {
            // Both conditions are on the link table alias. For example, artifactId 42 with
            // elementType "Field" keeps only RCG rows that have that artifact and that element
            // type.
            query.Where.AddBinaryExpression(nameof(ResourceCatalogGlossary.ResourceCatalogArtifactId), artifactId, SqlBinaryOperatorType.Equal, ResourceCatalogGlossaryAlias);
            query.Where.AddBinaryExpression(nameof(ResourceCatalogGlossary.ElementType), elementType, SqlBinaryOperatorType.Equal, ResourceCatalogGlossaryAlias);
            return query;
        }
        private SqlJoinBase BuildGlossaryJoin()
        {
            SqlJoinBase join = new SqlJoinSimple()
            {
                JoinType = SqlJoinType.Inner,
                JoinTable = new SqlTable(new TableInfo("Glossary"))
                {
                    Alias = GlossaryAlias
                }
            };
            // Join condition RCG.GlossaryId = GT.Id.
            join.AddKey(ResourceCatalogGlossaryAlias, nameof(ResourceCatalogGlossary.GlossaryId), GlossaryAlias, nameof(Glossary.Id));
            return join;
        }
    }
}
