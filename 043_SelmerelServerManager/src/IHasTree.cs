/*
 * Contract for a control exposing tree nodes, expand/collapse and toolbar refresh.
 */
using System.Windows.Controls;

namespace Selmerel.ServerManager;

public interface IHasTree
{
    ItemCollection AllNodes { get; }
    void ExpandTree();
    void CollapseTree();
    void RefreshToolbar();
}
