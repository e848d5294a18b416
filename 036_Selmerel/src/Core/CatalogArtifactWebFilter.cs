/*
 * Carries the criteria for a catalog artifact search: free text, artifact types, tags, an owner, a
 * From–To date range and paging values.
 */
using System;

namespace Selmerel.Core;

public class CatalogArtifactWebFilter
{
    public string SearchString { get; set; }

    public CatalogArtifactType[] ArtifactTypes { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public DateTime From { get; set; }

    public DateTime To { get; set; }

    public string Owner { get; set; }

    public Glossary[] Tags { get; set; }
}
