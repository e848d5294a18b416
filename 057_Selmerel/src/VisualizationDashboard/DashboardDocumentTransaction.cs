/*
 * Records one undoable dashboard change as an action type plus the card before and after it.
 * BuildText shows an explicit Description when present, otherwise the localized action description
 * combined with the current item's description. ToggleForUndo swaps the two cards for moves and
 * resizes, so applying the same transaction again restores the earlier state.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.VisualizationDashboard;

public class DashboardDocumentTransaction : DocumentTransactionBase
{
    public DashboardDocumentTransaction()
    {
    }

    public DashboardDocumentTransaction(CardBase card, CardBase cardBefore, DashboardActionType
        actionType)
    {
        Current.Card = card;
        Before.Card = cardBefore;
        ActionType = actionType;
    }

    public DashboardActionType ActionType { get; set; }
    public DashboardDocumentTransactionItem Before = new DashboardDocumentTransactionItem();
    public DashboardDocumentTransactionItem Current = new DashboardDocumentTransactionItem();

    public override string BuildText()
    {
        if (!string.IsNullOrEmpty(Description))
        {
            return Description;
        }

        return string.Format(Strings.ActionTypeP0_NameP1, ActionType.GetDescription(),
            Current.BuildDescription());
    }

    public override void ToggleForUndo()
    {
        // Only moves and resizes swap cards; any other action type leaves the transaction as it
        // is.
        switch (ActionType)
        {
            case DashboardActionType.CardMoved:
            case DashboardActionType.CardResized:
                SwapCard();
                break;
        }

        void SwapCard()
        {
            (Before.Card, Current.Card) = (Current.Card, Before.Card);
        }
    }
}

public class DashboardDocumentTransactionItem
{
    private string Name { get; set; }
    public int Index { get; set; }
    public CardBase Card { get; set; }

    /// <summary>
    /// Falls back from Name to the card's name and then to the fixed text Options.
    /// </summary>
    public string BuildDescription()
    {
        if (Name != null)
        {
            return Name;
        }

        if (Card != null)
        {
            return Card.Name;
        }

        return "Options";
    }
}
