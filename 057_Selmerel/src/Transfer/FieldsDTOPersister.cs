/*
 * Loads the field details of one resource catalog artifact as FieldsDTO rows in a single query.
 * The public method builds the query step by step and passes the same table aliases to every
 * helper: Fields as F, ResourceCatalogGlossary as RCG and Glossary as G. The alias given to one
 * helper must match the one used by the others, or the joins and columns refer to different names.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class FieldsDTOPersister : DbPersisterWithParams<FieldsDTO>
    {
        public FieldsDTOPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
        }

        private void AddColumns(SqlQuery query, string FieldsAlias, string ResourceCatalogGlossaryAlias, string GlossaryAlias)
        {
            // ResourceCatalogId and Domain appear in the result as ArtifactId and GlossaryDomain;
            // the glossary columns are null for fields with no glossary link.
            query.Select.AddColumn("ResourceCatalogId", FieldsAlias, columnAlias: "ArtifactId");
            query.Select.AddColumn("Id", FieldsAlias, columnAlias: "Id");
            query.Select.AddColumn("DataType", FieldsAlias);
            query.Select.AddColumn("Description", FieldsAlias);
            query.Select.AddColumn("Name", FieldsAlias);
            query.Select.AddColumn("GlossaryTerm", GlossaryAlias);
            query.Select.AddColumn("GlossaryDescription", GlossaryAlias);
            query.Select.AddColumn("Domain", GlossaryAlias, columnAlias: "GlossaryDomain");
            query.Select.AddColumn("GlossaryId", ResourceCatalogGlossaryAlias);
        }

        private void AddFrom(SqlQuery query, string FieldsAlias)
        {
            query.From = new SqlFrom(new TableInfo("Fields"), FieldsAlias);
        }

        private void AddWhereClause(SqlQuery query, string FieldsAlias, long artifactID)
        {
            // The artifact id is compared using the text produced by its ToString.
            query.Where.AddBinaryExpression("ResourceCatalogId", artifactID.ToString(), SqlBinaryOperatorType.Equal,FieldsAlias);
        }

        private void AddResoureCatalogGlossaryJoin(SqlQuery query,string ResourceCatalogGlossaryAlias, string FieldsAlias)
        {
            var resourceCatalGlossaryjoin = new SqlJoinSimple
            {
                JoinType = SqlJoinType.LeftOuter,
                JoinTable = new SqlTable(new TableInfo("ResourceCatalogGlossary")) { Alias = ResourceCatalogGlossaryAlias }
            };
            // Joins RCG.FieldId to F.Id as a left outer join, so fields without a link still
            // appear, and a field with several links appears once per link.
            resourceCatalGlossaryjoin.AddKey(ResourceCatalogGlossaryAlias, "FieldId", FieldsAlias,"Id");
            query.AddJoin(resourceCatalGlossaryjoin);

        }

        private void AddGlossaryJoin(SqlQuery query, string ResourceCatalogGlossaryAlias, string GlossaryAlias)
        {
            var glossaryjoin = new SqlJoinSimple
            {
                JoinType = SqlJoinType.LeftOuter,
                JoinTable = new SqlTable(new TableInfo("Glossary")) { Alias = GlossaryAlias }
            };
            // This join is keyed off RCG rather than F: RCG.GlossaryId is matched to G.Id, so a
            // missing link also leaves the Glossary columns null.
            glossaryjoin.AddKey(ResourceCatalogGlossaryAlias, "GlossaryId", GlossaryAlias, "Id");
            query.AddJoin(glossaryjoin);
        }

        private void AddOrderBy(SqlQuery query, string FieldsAlias)
        {
            query.OrderBy.AddColumn("Id", FieldsAlias);
        }

        // This query is from 3 tables merged into one DTO
        // Fields
        // ResourceCatalogGlossary
        // Glossary
        public IEnumerable<FieldsDTO> GetFieldsDetailByArtifactId(long artifactID)
        {
            using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            var query = new SqlQuery { Select = new SqlSelect() };
            AddColumns(query, "F", "RCG", "G");
            AddFrom(query, "F");
            AddResoureCatalogGlossaryJoin(query, "RCG", "F");
            AddGlossaryJoin(query, "RCG", "G");
            AddWhereClause(query, "F", artifactID);
            AddOrderBy(query, "F");

            // ToList reads every row before the using disposes the connection on return.
            return RunQuery(query, connection).ToList();
        }
    }
}
