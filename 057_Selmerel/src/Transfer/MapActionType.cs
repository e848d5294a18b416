/*
 * Internal choices for how a map action treats objects: standard mapping, pass along, copy whole,
 * or copy elements by name.
 */
namespace Selmerel.Transfer;

internal enum MapActionType
{
    StandardMapping,
    PassAlongTheObject,
    CopyObject,
    CopyElementsByName,
}
