/*
 * Maps the elements of a dimension to their sources, each stored as a path of the form
 * Entity.Element. The entity constructor seeds one element per table field, and AddElementMap
 * appends more with explicit names.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer;

public class OltpToDimensionMap : Core.NamedBase
{
    public List<string> MergedEntities { get; set; } = [];
    public Core.NamedObjectList<OltpToDimensionElementMap> Elements { get; set; } = [];

    public OltpToDimensionMap()
    {
    }

    public OltpToDimensionMap(DataModelItemDataEntityTable entity)
    {
        Name = entity.Name;
        // For entity Customer, field Id becomes element Id with source path Customer.Id.
        entity.DbLayout.DbFields.ForEach(field =>
        {
            Elements.Add(new OltpToDimensionElementMap
            {
                Name = field.Name,
                SourcePath = $"{entity.Name}.{field.Name}"
            });
        });
    }

    public void AddElementMap(string name, string sourceEntity, string sourceElement)
    {
        Elements.Add(new OltpToDimensionElementMap
        {
            Name = name,
            SourcePath = $"{sourceEntity}.{sourceElement}"
        });
    }
}

public class OltpToDimensionElementMap : Core.NamedBase
{
    public string? SourcePath { get; set; }
}
