/*
 * Records document edits for undo as transactions holding items, where each item pairs an action
 * type with undo stores for the item's current and previous state. Toggling a transaction hands
 * the work to its item list. An item flips add and remove types, including the view pairs, or
 * swaps before and current values for updates, then lets a PropertyChange value swap its own
 * paired fields. The undo store keeps actions and all other items in separate properties and
 * exposes typed views of the stored value.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class FlowDocumentTransaction : DocumentTransactionBase
    {
        public TransactionItemList Items { get; } = new TransactionItemList();

        public FlowDocumentTransaction() { }

        public FlowDocumentTransaction(string description)
        {
            this.Description = description;
        }

        public override void ToggleForUndo()
        {
            Items.ToggleForUndo();
        }

        public override string BuildText()
        {
            // Any count other than exactly one, including zero, gives the fixed text; a single
            // item shows its value's ToString, or null when it has no value.
            if (Items.Count != 1) return "Multiple Items";
            return Items[0].Value?.ToString();
        }
    }

    

    /// <summary>
    /// XmlInclude lets XmlSerializer handle FlowDocumentUndoStore wherever UndoStore is declared.
    /// </summary>
    [XmlInclude(typeof(FlowDocumentUndoStore))]
    public class UndoStore
    {
        public UndoStore() { }
    }

    public class FlowDocumentUndoStore : UndoStore
    {
        public string DocumentDescription { get; set; } = "<Description>";

        /// <summary>
        /// Each typed view is null unless Value has that type.
        /// </summary>
        public FlowDocumentItemMap Map => Value as FlowDocumentItemMap;
        public FlowDocumentItemLink Link => Value as FlowDocumentItemLink;
        public FlowDocumentItemRelationship Relationship => Value as FlowDocumentItemRelationship;
        public PropertyChange Property => Value as PropertyChange;
        public FlowDiagramView View => Value as FlowDiagramView;
        public ActionViewInfo ViewAction => Value as ActionViewInfo;
        /// <summary>
        /// Action and OtherObject hold the stored state; Value below is XmlIgnore'd and reads or
        /// writes one of them.
        /// </summary>
        public FlowDocumentItemAction Action { get; set; }
        public FlowDocumentItemBase OtherObject { get; set; }

        /// <summary>
        /// Action or OtherObject
        /// </summary>
        [XmlIgnore]
        public FlowDocumentItemBase Value
        {
            // Action is read first, so a store with both set reports the action.
            get { return Action ?? OtherObject; }
            set
            {
                // A non-action value, null included, is written only to OtherObject and leaves
                // Action untouched, so Value still returns an earlier action afterwards.
                if (value is FlowDocumentItemAction action)
                    Action = action;
                else
                    OtherObject = value;
            }
        }
    }

    /// <summary>
    /// Describes a property edit as pairs of current and Before fields; ActionType decides which
    /// pair is meaningful.
    /// </summary>
    public class PropertyChange : FlowDocumentItemBase
    {
        public IdRef ItemId { get; set; } = new IdRef();
        public string Name { get; set; }
        public string NameBefore { get; set; }
        public string ViewName { get; set; }
        public TransactionActionType ActionType { get; set; }
        public NodeBoundsInfo Bounds { get; set; }
        public NodeBoundsInfo BoundsBefore { get; set; }
        public MappingMode MappingMode { get; set; }
        public FlowActionRole SourceRole { get; set; }
        public FlowActionRole SourceRoleBefore { get; set; }
        public string Comment { get; set; }
        public string CommentBefore { get; set; }
        public DatabaseInfo DbInfo { get; set; }
        public DatabaseInfo DbInfoBefore { get; set; }

        public string DocumentDescription { get; set; }
        public string DocumentDescriptionBefore { get; set; }

        /// <summary>
        /// Swapping a pair makes the old value current, so toggling twice restores the original.
        /// MappingModeChange has no before field and flips the mode instead: Data becomes Parameter
        /// and any other mode becomes Data. The view and refresh cases, and types with no case,
        /// leave the fields as they are.
        /// </summary>
        internal void ToggleForUndo()
        {
            string temp;
            switch (ActionType)
            {
                case TransactionActionType.Rename:
                case TransactionActionType.ChangeSelectedView:
                case TransactionActionType.RenameView:
                    temp = NameBefore; NameBefore = Name; Name = temp; break;
                case TransactionActionType.BoundsChange:
                    var btemp = BoundsBefore; BoundsBefore = Bounds; Bounds = btemp; break;
                case TransactionActionType.MappingModeChange:
                    MappingMode = MappingMode == MappingMode.Data
                        ? MappingMode.Parameter : MappingMode.Data;
                    break;
                case TransactionActionType.SourceRoleChange:
                    var source = SourceRoleBefore; SourceRoleBefore = SourceRole; SourceRole = source; break;
                case TransactionActionType.RefreshMeta:
                    break;
                case TransactionActionType.Comment:
                    temp = CommentBefore; CommentBefore = Comment; Comment = temp; break;
                case TransactionActionType.AddToView:
                case TransactionActionType.RemoveFromView:
                case TransactionActionType.MoveInView:
                case TransactionActionType.AddView:
                case TransactionActionType.RemoveView:
                    break;
                case TransactionActionType.ChangeDbInfo:
                    var dbtemp = DbInfoBefore; DbInfoBefore = DbInfo; DbInfo = dbtemp; break;
                case TransactionActionType.UpdateDocumentDescription:
                    temp = DocumentDescriptionBefore; DocumentDescriptionBefore = DocumentDescription; DocumentDescription = temp; break;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// This class is used to book keep an action and the state of an item (FlowDocumentItemBase) over the history.
    /// It comes in pairs of an action and before and after states of the item.
    /// </summary>
    public class TransactionItem
    {
        /// <summary>
        /// Both stores exist from construction, so Value and ValueBefore can be assigned at once.
        /// </summary>
        public FlowDocumentUndoStore Before = new FlowDocumentUndoStore();
        public FlowDocumentUndoStore Current = new FlowDocumentUndoStore();

        public TransactionItem() { }

        /// <summary>
        /// itemBefore holds the prior state for updates; the map list's transaction rename, for
        /// example, passes a copy of the map made before the change.
        /// </summary>
        public TransactionItem(FlowDocumentItemBase value, TransactionActionType actionType, FlowDocumentItemBase itemBefore = null)
        {
            Value = value;
            ActionType = actionType;
            ValueBefore = itemBefore;
        }

        public string ViewName { get; init; }

        [XmlIgnore]
        public FlowDocumentItemBase Value
        {
            get { return Current.Value; }
            set { Current.Value = value; }
        }

        [XmlIgnore]
        public FlowDocumentItemBase ValueBefore
        {
            get { return Before.Value; }
            set { Before.Value = value; }
        }

        public TransactionActionType ActionType { get; set; }

        public override string ToString()
        {
            return $"{ActionType} {Current}";
        }

        /// <summary>
        /// Add/Remove and the view pairs swap their type, while Update and CacheUpdate keep their
        /// type and swap values; other types change nothing in this switch. Toggling twice restores
        /// the item.
        /// </summary>
        public void ToggleForUndo()
        {
            switch (ActionType)
            {
                case TransactionActionType.Add:
                    ActionType = TransactionActionType.Remove;
                    break;
                case TransactionActionType.Remove:
                    ActionType = TransactionActionType.Add;
                    break;
                case TransactionActionType.Update:
                case TransactionActionType.CacheUpdate:
                    var temp = ValueBefore;
                    ValueBefore = Value;
                    Value = temp;
                    break;
                case TransactionActionType.AddView:
                    ActionType = TransactionActionType.RemoveView;
                    break;
                case TransactionActionType.RemoveView:
                    ActionType = TransactionActionType.AddView;
                    break;
                case TransactionActionType.RemoveFromView:
                    ActionType = TransactionActionType.AddToView;
                    break;
                case TransactionActionType.AddToView:
                    ActionType = TransactionActionType.RemoveFromView;
                    break;
            }

            // Property change
            (Value as PropertyChange)?.ToggleForUndo();
        }
    }
}
