/*
 * Where a new command goes relative to a reference item or its children.
 */
namespace Selmerel.IDE
{
    public enum CommandAddType
    {
        After,
        Before,
        BeforeFirstChild,
        AfterLastChild
    }
}
