/*
 * Read-only flags telling which parts of an object tree to show.
 */
namespace Selmerel.BaseControls.Common
{
    public interface IObjectTree
    {
        bool ShowDataTypes { get; }
        bool ShowParentNode { get; }
        bool ShowElementNode { get; }
        bool ShowChildNodes { get; }
    }
}
