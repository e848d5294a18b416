/*
 * Base tree node for profile entities and attributes. The constructor stores the display text as
 * Name, and subclasses override the empty image and tool tip hooks.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferControls;

public class EntityBaseNode : TreeViewNode
{
    public EntityBaseNode(string text) : base(text)
    {
        Name = text;
    }

    public virtual void AssignImages()
    {
    }

    public virtual void UpdateToolTipText(string toolTipText)
    {
    }
}
