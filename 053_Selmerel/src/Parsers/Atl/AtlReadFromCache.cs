/*
 * Read-from-table command that differs from its base only in reporting "Read From Cache" as its
 * name.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlReadFromCache : AtlReadFromTable
{
    public AtlReadFromCache(AeIdentifier connection, AtlTableInfo table)
        : base(connection, table)
    {
    }

    public override string CommandName => "Read From Cache";
}
