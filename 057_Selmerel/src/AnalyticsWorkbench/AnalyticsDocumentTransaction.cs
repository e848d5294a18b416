/*
 * Records one undoable edit to an analytics workbench document as a Before snapshot, a Current
 * snapshot and an action type. Each constructor fills only the snapshot slots its kind of edit
 * needs: names for a rename, indexes for a move, cards for card edits, or item data and queries
 * for layout changes. BuildText gives the record's display text and prefers an explicit
 * Description. ToggleForUndo rewrites the record in place into its inverse by flipping the action
 * type, swapping Before and Current slots, or both. Action types it does not handle are left
 * unchanged.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.VisualizationDashboard;
using System;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.AnalyticsWorkbench;

public class AnalyticsDocumentTransaction : DocumentTransactionBase
{
    /// <summary>
    /// Both snapshots start as empty items, so constructors and ToggleForUndo can assign and swap
    /// their slots without null checks.
    /// </summary>
    public AnalyticsDocumentTransactionItem Before { get; set; } = new AnalyticsDocumentTransactionItem();
    public AnalyticsDocumentTransactionItem Current { get; set; } = new AnalyticsDocumentTransactionItem();

    public AnalyticsDocumentTransaction()
    {
    }

    //add dashboard view
    public AnalyticsDocumentTransaction(DashboardView view, int? index, AnalyticsActionType actionType)
    {
        Current.View = view;
        Current.Name = view.Name;
        Current.Index = index;

        ActionType = actionType;
    }

    //rename dashboard view
    public AnalyticsDocumentTransaction(string oldName, string newName, AnalyticsActionType actionType)
    {
        Before.Name = oldName;
        Current.Name = newName;
        ActionType = actionType;
    }

    /// <summary>
    /// Move of a view: Before.Index holds the old position and Current.Index holds the new one, and
    /// ToggleForUndo swaps them for MoveView.
    /// </summary>
    public AnalyticsDocumentTransaction(DashboardView view, int? oldIndex, int? newIndex, AnalyticsActionType actionType)
    {
        Current.View = view;
        Before.Index = oldIndex;
        Current.Index = newIndex;

        ActionType = actionType;
    }

    public AnalyticsDocumentTransaction(FlowItemDataBase itemData, FlowItemDataBase itemDataBefore, AnalyticsActionType actionType)
    {
        Current.ItemData = itemData;
        Before.ItemData = itemDataBefore;

        ActionType = actionType;
    }

    public AnalyticsDocumentTransaction(CardBase card, CardBase cardBefore, AnalyticsActionType actionType)
    {
        Current.Card = card;
        Before.Card = cardBefore;
        ActionType = actionType;
    }

    /// <summary>
    /// Rename within a layout change: the old and new names go to Before and Current, and item data
    /// and queries are copied from the change's before and after values.
    /// </summary>
    public AnalyticsDocumentTransaction(string oldName, string newName, AnalyticsLayoutPropertiesChange properties, AnalyticsActionType actionType)
    {
        Current.Name = newName;
        Before.Name = oldName;
        Current.ItemData = properties.ItemData;
        Before.ItemData = properties.ItemDataBefore;

        Current.Query = properties.Query;
        Before.Query = properties.QueryBefore;

        ActionType = actionType;
    }

    /// <summary>
    /// Card-level layout change: the same before and after pairs come from the properties, and the
    /// Name slots hold the field names; only Current receives the card.
    /// </summary>
    public AnalyticsDocumentTransaction(CardBase card, AnalyticsLayoutPropertiesChange properties, AnalyticsActionType actionType)
    {
        Current.Card = card;
        Current.ItemData = properties.ItemData;
        Before.ItemData = properties.ItemDataBefore;

        Current.Query = properties.Query;
        Before.Query = properties.QueryBefore;

        Current.Name = properties.Field;
        Before.Name = properties.FieldBefore;

        ActionType = actionType;
    }

    public AnalyticsActionType ActionType { get; set; }

    /// <summary>
    /// A non-empty Description overrides the built text; otherwise the localized format gets the
    /// action type's description and Current's label from BuildDescription.
    /// </summary>
    public override string BuildText()
    {
        if (!string.IsNullOrEmpty(Description))
        {
            return Description;
        }
        return string.Format(Localizable.Strings.ActionTypeP0_NameP1, ActionType.GetDescription(ActionType), Current.BuildDescription());
    }

    public override void ToggleForUndo()
    {
        // Each local function swaps one slot pair with tuple deconstruction; the switch picks the
        // pairs that each action's inverse needs.
        void SwapCard() => (Current.Card, Before.Card) = (Before.Card, Current.Card);
        void SwapItemData() => (Current.ItemData, Before.ItemData) = (Before.ItemData, Current.ItemData);
        void SwapName() => (Current.Name, Before.Name) = (Before.Name, Current.Name);
        void SwapQuery() => (Current.Query, Before.Query) = (Before.Query, Current.Query);
        void SwapIndex() => (Current.Index, Before.Index) = (Before.Index, Current.Index);

        switch (ActionType)
        {
            // Adding and removing a view are each other's inverse, so only the type flips; the
            // view and index stay in Current.
            case AnalyticsActionType.AddView:
                ActionType = AnalyticsActionType.RemoveView;
                break;

            case AnalyticsActionType.RemoveView:
                ActionType = AnalyticsActionType.AddView;
                break;
            // Swapping the indexes reverses the move: a view moved from 2 to 5 becomes a move from
            // 5 back to 2.
            case AnalyticsActionType.MoveView:
                SwapIndex();
                break;

            // Example: a rename from "A" to "B" becomes Current "A" and Before "B".
            case AnalyticsActionType.RenameView:
            case AnalyticsActionType.ChangeView:
                SwapName();
                break;

            // Undoing a switch from one champion to another selects the former one again; only
            // with no former champion is the inverse a deselection.
            case AnalyticsActionType.ChampionModelSelected:
                // Example: selecting "M" with no former champion swaps to Current null and Before
                // "M", so the record becomes ChampionModelUnselected.
                SwapName();
                if (Current.Name == null)
                {
                    ActionType = AnalyticsActionType.ChampionModelUnselected;
                }
                break;

            // Card add/delete and drop/remove pairs only flip the type; the card references are
            // not swapped.
            case AnalyticsActionType.CardAdded:
                ActionType = AnalyticsActionType.CardDeleted;
                break;

            case AnalyticsActionType.CardDeleted:
                ActionType = AnalyticsActionType.CardAdded;
                break;

            case AnalyticsActionType.CardDropped:
                ActionType = AnalyticsActionType.CardRemoved;
                break;

            case AnalyticsActionType.CardRemoved:
                ActionType = AnalyticsActionType.CardDropped;
                break;

            case AnalyticsActionType.ModelPropertiesChanged:
                SwapItemData();
                break;

            // The reverse of the selected case: the names swap back and the type becomes
            // ChampionModelSelected.
            case AnalyticsActionType.ChampionModelUnselected:
                SwapName();
                ActionType = AnalyticsActionType.ChampionModelSelected;
                break;

            // These swap item data, query and name, the three pairs that the layout-properties
            // constructors fill.
            case AnalyticsActionType.DataSourceChanged:
            case AnalyticsActionType.RenameField:
                SwapItemData();
                SwapQuery();
                SwapName();
                break;

            // Moving, resizing and renaming a card swap the whole card objects between the
            // snapshots.
            case AnalyticsActionType.CardMoved:
            case AnalyticsActionType.CardResized:
            case AnalyticsActionType.CardRenamed:
                SwapCard();
                break;

            // Deleting and adding a field are each other's inverse: the data and query pairs swap
            // and the type flips, and the Name pair stays as it is.
            case AnalyticsActionType.DeleteField:
                SwapItemData();
                SwapQuery();
                ActionType = AnalyticsActionType.AddField;
                break;

            case AnalyticsActionType.AddField:
                SwapItemData();
                SwapQuery();
                ActionType = AnalyticsActionType.DeleteField;
                break;

            // Layout and dependent changes swap data and query but keep their type.
            case AnalyticsActionType.LayoutChanged:
            case AnalyticsActionType.DependentChanged:
                SwapItemData();
                SwapQuery();
                break;
            // Expanding and minimizing only flip the type.
            case AnalyticsActionType.CardExpanded:
                ActionType = AnalyticsActionType.CardMinimized;
                break;
            case AnalyticsActionType.CardMinimized:
                ActionType = AnalyticsActionType.CardExpanded;
                break;
        }
    }
}
