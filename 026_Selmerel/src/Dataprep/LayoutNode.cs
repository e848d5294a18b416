/*
 * Leaf tree node for a layout field, keyed by its text and shown with the field image.
 */
using Selmerel.BaseControls;

namespace Selmerel.Dataprep;

public class LayoutNode : TreeViewNodeViewModel
{
    public LayoutNode(string text, TreeViewBaseWPF treeView)
        : base(text, treeView)
    {
        Key = text;
        ImageKey = Selmerel.Localization.Localizable.Strings.Field;
    }
}
