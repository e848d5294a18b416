using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server.ResourceCatalog;

/// <summary>
/// Reads HierarchicalFieldsDTO rows built from an artifact's HierarchicalFields layout joined to
/// the artifact's glossary links and glossary terms.
/// </summary>
public class HierarchicalFieldsDTOPersister : DbPersisterWithParams<HierarchicalFieldsDTO>
{
    public HierarchicalFieldsDTOPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
    {
    }

    // This query is from 3 tables merged into one DTO
    // HierarchicalFields
    // ResourceCatalogGlossary
    // Glossary
    public IEnumerable<HierarchicalFieldsDTO> GetHierarchicalFieldsDetailByArtifactId(long artifactID)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

        var query = new SqlQuery { Select = new SqlSelect() };
        // Aliases must match HierarchicalFieldsDTO property names for RunQuery to fill them.
        query.Select.AddColumn("Id", "H", columnAlias: "Id");
        query.Select.AddColumn("ResourceCatalogId", "H", columnAlias: "ResourceCatalogId");
        query.Select.AddColumn("FieldLayout", "H", columnAlias: "FieldLayout");
        query.Select.AddColumn("FieldId", "RCG");
        query.Select.AddColumn("GlossaryId", "RCG");
        query.Select.AddColumn("GlossaryTerm", "G");
        query.Select.AddColumn("GlossaryDescription", "G");
        query.Select.AddColumn("Domain", "G", columnAlias: "GlossaryDomain");

        query.From = new SqlFrom(new TableInfo("HierarchicalFields"), "H");

        // Left outer joins keep a layout without glossary links; its glossary columns come back null.
        var resourceCatalogGlossaryJoin = new SqlJoinSimple
        {
            JoinType = SqlJoinType.LeftOuter,
            JoinTable = new SqlTable(new TableInfo("ResourceCatalogGlossary")) { Alias = "RCG" }
        };
        resourceCatalogGlossaryJoin.AddKey("RCG", "ResourceCatalogArtifactId", "H", "ResourceCatalogId");
        query.AddJoin(resourceCatalogGlossaryJoin);

        var glossaryJoin = new SqlJoinSimple
        {
            JoinType = SqlJoinType.LeftOuter,
            JoinTable = new SqlTable(new TableInfo("Glossary")) { Alias = "G" }
        };
        glossaryJoin.AddKey("RCG", "GlossaryId", "G", "Id");
        query.AddJoin(glossaryJoin);

        query.Where.AddBinaryExpression("ResourceCatalogId", artifactID.ToString(), SqlBinaryOperatorType.Equal, "H");
        query.OrderBy.AddColumn("Id", "H");

        return RunQuery(query, connection).ToList();
    }
}
