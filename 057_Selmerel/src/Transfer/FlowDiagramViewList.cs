/*
 * Keeps a document's diagram views by name and applies view-level edits to them. Methods that take
 * a transaction append an item for each change they make, so undo can reverse it, and a change
 * that fails a check adds nothing. Removals and renames of actions are passed down to each
 * FlowDiagramView, which records its own items.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Selmerel.Transfer
{
    public class FlowDiagramViewList : NamedObjectList<FlowDiagramView>
    {
        /// <summary>
        /// The transaction may be null, and the item is recorded only after the add has succeeded.
        /// </summary>
        public bool AddToView(FlowDocumentTransaction transaction, ActionViewInfo info, string viewName)
        {
            if (!AddToView(info, viewName))
                return false;

            transaction?.Items.Add(info, TransactionActionType.AddToView, null, viewName);
            return true;
        }

        /// <summary>
        /// Returns false for an empty or unknown view name, or when the info is already in that
        /// view.
        /// </summary>
        public bool AddToView(ActionViewInfo info, string viewName)
        {
            FlowDiagramView diagram;
            if (string.IsNullOrEmpty(viewName) || !TryGet(viewName, out diagram)) return false;
            if (diagram.Contains(info)) return false;
            diagram.Add(info);
            return true;
        }

        internal void Update(FlowDiagramView flowDiagramView)
        {
            // Only a view already present by UniqueId is replaced, and the replacement is stored
            // under its current name.
            if (flowDiagramView == null || !Contains(flowDiagramView.UniqueId)) return;

            // Replace the existing flow diagram in the collection
            this[flowDiagramView.Name] = flowDiagramView;
        }

        public void AddToView(FlowDocumentTransaction transaction, FlowDocumentItemAction action, string viewName)
        {
            var info = new ActionViewInfo()
            {
                Name = action.Name,
                BoundsInfo = action.NodeBounds,
                ActionId = action.UniqueId
            };
            AddToView(transaction, info, viewName);
        }

        /// <summary>
        /// Each view that held the action adds its own removal item, and views without it add
        /// nothing.
        /// </summary>
        public void RemoveFromAllViews(FlowDocumentTransaction txn, string actionName)
        {
            this.ForEach(item => item.Remove(txn, actionName));
        }

        public void RemoveFromView(FlowDocumentTransaction transaction, string actionName, string viewName)
        {
            if (!TryGet(viewName, out var diagram)) return;
            diagram.Remove(transaction, actionName);
        }

        /// <summary>
        /// Removes the action straight from the list without recording anything in a transaction.
        /// </summary>
        public void RemoveFromView(string actionName, string viewName)
        {
            if (!TryGet(viewName, out var diagram)) return;
            diagram.Actions.Remove(actionName);
        }

        public FlowDocumentTransaction RemoveView(string viewName)
        {
            // Returns null for an unknown view. Otherwise the removed view object goes into the
            // new transaction so it can be restored.
            if (!TryGet(viewName, out var diagram)) return null;

            var txn = new FlowDocumentTransaction { Description = string.Format(Localization.Localizable.Strings.RemoveViewP0, viewName) };
            Remove(viewName);
            txn.Items.Add(diagram, TransactionActionType.RemoveView);
            return txn;
        }

        public string GetNextViewName()
        {
            // Counting starts one past the view count and goes up until the formatted name is
            // free. With two views it tries 3 first, then 4, and so on.
            var id = Count + 1;
            string name;
            while (Contains(name = string.Format(Localization.Localizable.Strings.ViewP0, id++)));

            return name;
        }

        public void AddView(FlowDocumentTransaction transaction, FlowDiagramView info)
        {
            Add(info);
            transaction.Items.Add(info, TransactionActionType.AddView, null, null);
        }

        public void RenameView(FlowDocumentTransaction transaction, string newName, string oldName)
        {
            var item = new PropertyChange { ActionType = TransactionActionType.RenameView, Name = newName, NameBefore = oldName };

            if (!TryGet(oldName, out var result)) return;
            // The view is removed and re-added so the list files it under its new name. An unknown
            // old name records nothing.
            Remove(result);
            result.Name = newName;
            Add(result);
            transaction.Items.Add(item, TransactionActionType.RenameView);
        }

        public void ActionRenamed(FlowDocumentTransaction txn, System.Guid id, string newName, string oldName)
        {
            this.ForEach(item => item.RenameAction(oldName, id, newName));
        }
    }
}
