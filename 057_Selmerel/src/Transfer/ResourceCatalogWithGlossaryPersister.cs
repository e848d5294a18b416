/*
 * Lists the glossary links for one resource catalog artifact: Glossary rows (alias G) are joined
 * to ResourceCatalogGlossary (alias RG) and returned as ResourceCatalogWithGlossary items. The
 * query runs on the caller's connection, which this code leaves open.
 */
namespace Selmerel.Transfer
{
    using Core;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Oql;
    public class ResourceCatalogWithGlossaryPersister : HostDbPersisterWithParams<ResourceCatalogWithGlossary>
    {
        public ResourceCatalogWithGlossaryPersister(ICreatesConnection host) : base(host, false, false, true)
        {
        }

        /// <summary>
        /// Initializes an instance of (<see cref="ResourceCatalogWithGlossaryPersister"/>)
        /// each field configured for resource catalog
        /// </summary>
        public ResourceCatalogWithGlossaryPersister(DatabaseInfo databaseInfo) : base(databaseInfo,
            false, false, true)
        {
        }

        public List<ResourceCatalogWithGlossary> GetGlossaryByCatalogId(long glossaryID, IDbConnection connection)
        {
            #region Join

            SqlJoinBase GlossaryJoin()
            {
                var glossaryJoin = new SqlJoinSimple()
                {
                    JoinType = SqlJoinType.Inner,
                    JoinTable = new SqlTable(new TableInfo("ResourceCatalogGlossary"))
                    {
                        Alias = "RG"
                    }
                };
                // The inner join on RG.GlossaryId = G.Id drops glossaries without a link, and a
                // glossary linked to several fields yields one row per link.
                glossaryJoin.AddKey("RG", "GlossaryId", "G", "Id");

                return glossaryJoin;
            }
            #endregion

            var query = new SqlQuery()
            {
                Select = new SqlSelect()
            };

            #region Select

            query.Select.AddColumn("Id", "G", null);
            // GlossaryTerm and RG.ResourceCatalogArtifactId appear in the result as Name and
            // ResourceCatalogId.
            query.Select.AddColumn("GlossaryTerm", "G", "Name");
            query.Select.AddColumn("ResourceCatalogArtifactId", "RG", "ResourceCatalogId");
            query.Select.AddColumn("FieldId", "RG", "FieldId");

            query.From = new SqlFrom(new TableInfo("Glossary"), "G");

            query.AddJoin(GlossaryJoin());

            // Keeps only links whose ResourceCatalogArtifactId equals the passed id, compared
            // using the id's ToString text.
            query.Where.AddBinaryExpression("ResourceCatalogArtifactId", glossaryID.ToString(), SqlBinaryOperatorType.Equal, "");

            #endregion


            // ToList reads all rows before the method returns.
            return RunQuery(query, connection).ToList();


        }
    }
}
