/*
 * Document item kinds: action, map or link.
 */
namespace Selmerel.Transfer;

public enum DwcItemType
{
    Action,
    Map,
    Link
}
