/*
 * Holds named copy map entries; DbCopyMap pairs a source and target item with their types, and its
 * Name reads and writes Source, so renaming changes the source.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DatabaseCopyMappingRules
{
    public DatabaseCopyMappingRules()
    {
    }
}

public class DbCopyMapBase : INamed
{
    public virtual string Name { get; set; }
}

public class DbCopyMap : DbCopyMapBase
{
    public DbItemType ItemType { get; set; }
    public DbCopyMapItemType SourceType { get; set; }
    public DbCopyMapItemType TargetType { get; set; }
    public string Source { get; set; }
    public string Target { get; set; }

    public override string Name
    {
        get => Source;
        set => Source = value;
    }
}
