/*
 * Kinds of securable resource, ranging from controls such as Button and Dropdown to Page and
 * Panel.
 */
namespace Selmerel.Core;

public enum ResourceType
{
    Button,
    Dropdown,
    Lookup,
    Object,
    Operation,
    Page,
    Panel
}
