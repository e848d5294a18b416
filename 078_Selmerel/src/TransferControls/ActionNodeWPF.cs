/*
 * Shows one action of a flow document as a tree node whose children are built on demand from the
 * action's display metadata. The constructor records the action's template name, picks its icon
 * through a lazily cached image key and adds a placeholder child. Fill takes the file path from
 * the parent node and loads the flow document. It then finds the action by the node's text and
 * replaces the children with read-only nodes taken from a temporary ObjectNode, making every
 * collection change on the tree view's dispatcher.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class ActionNodeWPF : ProjectBaseNodeWPF, ISupportsFill
    {
        protected override string ImageKeyName
        {
            get
            {
                // The key is looked up once and cached; if the lookup returns an empty string, it
                // is looked up again on the next read.
                if (string.IsNullOrEmpty(_ImageKeyName))
                {
                    _ImageKeyName = ProjectIconManager.Instance.GetActionImageKey(ActionTemplateName);
                }
                return _ImageKeyName;
            }
        }

        private string _ImageKeyName;

        public ActionNodeWPF(string filePath, FlowDocumentItemAction action, TreeViewBaseWPF treeView) 
            : base(action.Name, treeView)
        {
            ActionTemplateName = action.ActionTemplateName;
            ImageKey = ImageKeyName;
            // Fill clears TreeItems before it adds real children, so this placeholder lasts only
            // until the first fill.
            Add(new DummyNodeWPF("Dummy", treeView));
            CanEdit = false; 
        }

        public string FilePath
        {
            get
            {
                if (ParentNode is FlowActionsNodeWPF flowActionsNode)
                {
                    return flowActionsNode.FilePath;
                }

                if (ParentNode is FileNodeWPF fileNode)
                {
                    return fileNode.FilePath;
                }

                // Only these two parent kinds supply a path; any other parent, or no parent,
                // yields an empty string.
                return string.Empty;
            }
        }

        public string ActionTemplateName { get; set; }

        public void Fill()
        {
            TreeView?.Dispatcher?.Invoke(() =>
            {
                TreeItems.Clear();
            });

            try
            {
                // The document is loaded on the calling thread, outside the dispatcher. Any
                // exception from loading or from the dispatcher work below ends in the error box
                // of the catch.
                var document = FlowDocument.Load(FilePath);

                TreeView?.Dispatcher?.Invoke(() =>
                {
                    if (!document.Actions.Contains(Text))
                    {
                        InfoBoxWPF.ShowError(string.Format(Localizable.Messages.ActionP0NotFoundInDocument.Text, Text));
                        // This return leaves only the dispatcher lambda, so the node keeps no
                        // children.
                        return;
                    }

                    var action = document.Actions[Text];

                    var displayMeta = action.ItemData.GetDisplayMeta();

                    if (displayMeta == null)
                    {
                        return;
                    }

                    var obj = new ObjectNode(Text, displayMeta, TreeView);

                    obj.FillNode(TreeView as IObjectTree);

                    // Children are copied out and then removed from obj's collection, so each one
                    // belongs only to this node; they are re-parented before being added.
                    var toBeAdded = new List<TreeViewNodeViewModel>();
                    foreach (var childNode in obj.TreeItems)
                    {
                        childNode.ParentNode = this;
                        toBeAdded.Add(childNode);
                    }
                    obj.TreeItems.Clear();

                    foreach (var treeItem in toBeAdded)
                    {
                        if (treeItem != null)
                            treeItem.CanEdit = false;

                        TreeItems.Add(treeItem);
                    }
                });
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
