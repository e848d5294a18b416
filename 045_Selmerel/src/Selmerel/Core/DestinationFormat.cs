/*
 * Two output layouts with no explicit values, so Direct is 0.
 */
namespace Selmerel.Core
{
    public enum DestinationFormat
    {
        Direct,
        SeparateFolders
    }
}
