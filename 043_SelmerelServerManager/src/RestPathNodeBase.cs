/*
 * A tree node for a REST path segment, created without a second constructor argument and showing
 * the EndPointDep image.
 */
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager;

public class RestPathNodeBase : TreeViewNode
{
    public RestPathNodeBase(string text) : base(text, null)
    {
        ImageKey = Strings.EndPointDep;
    }
}
