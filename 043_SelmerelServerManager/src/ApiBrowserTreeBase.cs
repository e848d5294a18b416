/*
 * A tree view base whose RefreshView forwards the optional search keyword to BuildTree, which does
 * nothing until a subclass overrides it.
 */
using Selmerel.BaseControls;

namespace Selmerel.ServerManager;

public class ApiBrowserTreeBase : TreeViewWPF
{
    public ApiBrowserTreeBase()
    {
    }

    protected virtual void BuildTree(string KeywordForSearch = null)
    {
    }

    public void RefreshView(string KeywordForSearch = null)
    {
        BuildTree(KeywordForSearch);
    }
}
