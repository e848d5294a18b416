/*
 * Calls ExpandAll on the selected node of the LayoutTree held as this command's context control,
 * enabled only for a selected node with children.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class ObjectNodeCommandExpandAll : IDE.CommandBase
    {
        public ObjectNodeCommandExpandAll()
        {
            Category = "Object Node";
            Name = GetType().Name;
            Descriptor = Localizable.Commands.ObjectNodeCommandExpandAll;
        }

        public LayoutTree LayoutTree
        {
            // The tree is kept in the base ContextControl, so the getter casts whatever control is
            // stored there.
            get { return (LayoutTree)ContextControl; }
            set { ContextControl = value; }
        }

        public override bool Enabled
        {
            get { return base.Enabled && LayoutTree.SelectedNode != null && LayoutTree.SelectedNode.Nodes.Count > 0; }
        }

        protected override void Perform()
        {
            LayoutTree.SelectedNode?.ExpandAll();
        }
    }

}
