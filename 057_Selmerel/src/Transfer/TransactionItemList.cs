/*
 * Records the changes of one document transaction as an ordered list of TransactionItem entries.
 * An id index collapses repeated changes to the same item into one entry. Property edits such as
 * bounds, role, rename, comment, metadata refresh and mapping mode are wrapped in PropertyChange
 * objects, and every add ends in Add(TransactionItem). ToggleForUndo reverses the list and each
 * entry, so the same list can be replayed backwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Transfer.TransactionActionType;

namespace Selmerel.Transfer
{
    public class TransactionItemList : IEnumerable<TransactionItem>
    {
        /// <summary>
        /// Maps an item's UniqueId to the newest entry recorded for it; entries with an empty id
        /// are never indexed.
        /// </summary>
        private readonly Dictionary<Guid, TransactionItem> IdHash = new();

        /// <summary>
        /// Skipped by XML serialization. Writing through this list or through the indexer setter
        /// does not update IdHash.
        /// </summary>
        [XmlIgnore] public readonly List<TransactionItem> Items = new();

        /// <summary>
        /// These three views filter entries by the runtime type of their Value and keep the
        /// recorded order.
        /// </summary>
        public IEnumerable<FlowDocumentItemAction> Actions => this
            .Where(item => item.Value is FlowDocumentItemAction).Select(item =>
                item.Value as FlowDocumentItemAction);

        public IEnumerable<FlowDocumentItemMap> Maps => this.Where(item => item.Value is FlowDocumentItemMap)
            .Select(item => item.Value as FlowDocumentItemMap);

        public IEnumerable<FlowDocumentItemLink> Links => this.Where(item => item.Value is FlowDocumentItemLink)
            .Select(item => item.Value as FlowDocumentItemLink);

        public int Count => Items.Count;

        public TransactionItem this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public IEnumerator<TransactionItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(FlowDocumentItemBase item, TransactionActionType actionType,
            FlowDocumentItemBase itemBefore = null, string viewName = null)
        {
            Add(new TransactionItem(item, actionType, itemBefore) { ViewName = viewName });
        }

        public void AddRange(IEnumerable<FlowDocumentItemBase> items, TransactionActionType actionType)
        {
            foreach (var item in items)
            {
                Add(item, actionType);
            }
        }

        public void AddRange(IEnumerable<TransactionItem> items, TransactionActionType actionType)
        {
            foreach (var item in items)
            {
                // Overwrites the action type on the caller's own item objects before adding them.
                item.ActionType = actionType;
                Add(item);
            }
        }

        public void AddRange(IEnumerable<TransactionItem> items)
        {
            items.ForEach(Add);
        }

        /// <summary>
        /// Undo must revert the last change first, so the order is reversed before each entry flips
        /// itself; for example, entries A, B, C become C, B, A, each toggled.
        /// </summary>
        public void ToggleForUndo()
        {
            Items.Reverse();
            foreach (var item in this)
            {
                item.ToggleForUndo();
            }
        }

        /// <summary>
        /// Compares each entry's Value with Equals, so the result depends on how the item types
        /// define equality.
        /// </summary>
        public bool Contains(object item)
        {
            return this.Any(loopItem => loopItem.Value.Equals(item));
        }

        public void AddBoundsChange(FlowDocumentItemAction action, NodeBoundsInfo boundsBefore)
        {
            var change = new PropertyChange
            {
                Name = action.Name,
                Bounds = action.NodeBounds,
                BoundsBefore = boundsBefore,
                ActionType = BoundsChange,
                ItemId = action.UniqueId
            };
            Add(new TransactionItem(change, BoundsChange));
        }

        public void AddRoleChange(FlowDocumentItemAction action, FlowActionRole roleBefore)
        {
            var change = new PropertyChange
            {
                Name = action.Name,
                SourceRoleBefore = roleBefore,
                SourceRole = action.SourceActionRole,
                ActionType = SourceRoleChange,
                ItemId = action.UniqueId
            };
            Add(new TransactionItem(change, SourceRoleChange));
        }

        public void AddRename(string newName, string nameBefore)
        {
            var change = new PropertyChange
            {
                Name = newName,
                NameBefore = nameBefore,
                ActionType = Rename
            };
            Add(new TransactionItem(change, Rename));
        }

        public void AddComment(FlowDocumentItemAction action, string comment, string commentBefore)
        {
            var change = new PropertyChange
            {
                Name = action.Name,
                Comment = comment,
                CommentBefore = commentBefore,
                ActionType = Comment,
                ItemId = action.UniqueId,
            };
            Add(new TransactionItem(change, Comment));
        }

        public void AddPropertyChange(PropertyChange pc, TransactionActionType actionType)
        {
            Add(new TransactionItem(pc, actionType));
        }

        public void AddRefreshMeta(FlowDocumentItemAction action)
        {
            var pc = new PropertyChange
            {
                Name = action.Name,
                ActionType = RefreshMeta
            };
            Add(new TransactionItem(pc, RefreshMeta));
        }

        public void AddMappingModeChange(MappingMode newMode)
        {
            var pc = new PropertyChange
            {
                ActionType = MappingModeChange,
                MappingMode = newMode
            };
            Add(new TransactionItem(pc, MappingModeChange));
        }

        public void Add(TransactionItem item)
        {
            // Entries whose current value is null or has an empty UniqueId are appended without
            // any merging.
            var idRef = item.Current.Value?.UniqueId ?? Guid.Empty;
            // If the same item was already changed earlier in this list and that entry has a
            // before state, the new entry takes over that before state and the earlier entry is
            // dropped. For example, editing one item from S0 to S1 and then to S2 leaves a single
            // entry from S0 to S2.
            if (idRef != Guid.Empty && IdHash.TryGetValue(idRef, out var replaced))
            {
                if (replaced.Before.Value != null)
                {
                    item.Before = replaced.Before;
                    Items.Remove(replaced);
                    IdHash[idRef] = item;
                }
            }

            // If the earlier entry had no before state, it stays in the list and the index now
            // points at the newest entry for the id.
            if (idRef != Guid.Empty)
            {
                IdHash[idRef] = item;
            }

            // The new entry always goes to the end, so a merged change moves to the position of
            // its latest edit.
            Items.Add(item);
        }

        /// <summary>
        /// Returns the newest entry for the id, or null for an empty or unknown id.
        /// </summary>
        public TransactionItem Get(Guid id)
        {
            if (id != Guid.Empty && IdHash.TryGetValue(id, out var transactionItem))
            {
                return transactionItem;
            }

            return null;
        }
    }
}
