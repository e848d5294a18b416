using System.Collections.Generic;

namespace Selmerel.Transfer;

/// <summary>
/// Interface for workflow actions that support source field paths as an alternative to SQL queries.
/// </summary>
public interface IHasSourceFieldPaths
{
    /// <summary>
    /// Field paths used instead of a SQL query when UsesSourceFieldPaths is set.
    /// </summary>
    List<string> SourceFieldPaths { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to use source field paths instead of Sql query 
    /// </summary>
    bool UsesSourceFieldPaths { get; set; }
}
