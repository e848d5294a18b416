/*
 * Mapping kinds: direct, lookup, expression, system column and system lookup.
 */
namespace Selmerel.TransferControls
{
    public enum MappingType
    {
        Direct,
        Lookup,
        Expression,
        SystemColumn,
        SystemLookup
    }
}
