using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.VisualizationDashboard;
using static Selmerel.Localization.Localizable;
namespace Selmerel.Transfer;

/// <summary>
/// Document that backs a Predictive Analytics Canvas (.pac) or Model (.acm)
/// </summary>
public class AnalyticsDocument : ObservedDocument,  ISupportsToolbox, ISupportsDashboard, ILicensedObject, IManagesOwnDirtyFlag
{
    /// <summary>
    /// The undo top recorded at the last ResetDirtyFlag, compared with UndoManager.Top to tell
    /// whether edits followed.
    /// </summary>
    private UndoTransaction _TopUndoAtLastResetDirty = null;

    ///<inheritdoc/>
    public bool IsTemplateAllowedInDesigner(IFlowActionTemplate templateType)
    {
        // The or patterns bind inside the is test. A template therefore passes only when its name
        // differs from PredictiveAnalysis and its type is one of the four listed; a ScriptMap
        // named PredictiveAnalysis is rejected.
        return templateType.Name != "PredictiveAnalysis" && templateType.TemplateType is FlowActionTemplateType.ScriptMap or FlowActionTemplateType.PredictMap
            or FlowActionTemplateType.SaveAIModel or FlowActionTemplateType.PredictWithAIModel;
    }   
    
    /// <summary>
    /// Gets a value indicating whether dashboard has been deployed;
    /// </summary>
    public bool IsDeployedDashboard { get; set; }
    
    /// <summary>
    /// Raised with the name and model passed to the setter, not read back from the stored
    /// properties.
    /// </summary>
    public event EventHandler<SmdLayoutRefreshEventArgs> CurrentItemSelectionChanged;
    public event EventHandler<SmdLayoutRefreshEventArgs> CurrentCardLoaded;

    #region Card Level Methods

    /// <summary>
    /// Adds card to specified index.
    /// </summary>
    /// <param name="card">The card to add.</param>
    /// <param name="index">The index to add card to.</param>
    public void AddCard(CardBase card, int? index)
    {
        if (card == null || !index.HasValue)
        {
            return;
        }
        
        var cards = Cards;
        cards.Insert(index.Value, card);
        
        var item = new AnalyticsDocumentTransactionItem
        {
            Card = card,
            Index = index,
        };
        
        var description = string.Format(Strings.AddCardP0, card.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction
            {
                Current = item,
                Description = description,
                ActionType = AnalyticsActionType.CardAdded
            }
        );
        
        if (card is AnalyticsCard analyticsCard)
        {
            // An added AnalyticsCard becomes the selected model. Any other card is inserted, but
            // the selection is left as it is.
            SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);
        }
    }
    
    /// <summary>
    /// Removes card from specified index.
    /// </summary>
    /// <param name="card">The card to remove.</param>
    /// <param name="index">The index the card will be removed from.</param>
    public void RemoveCard(CardBase card, int? index)
    {
        DeleteCard(card, index);
    }
    
    /// <summary>
    /// Moves a card before another
    /// </summary>
    /// <param name="card">The card to move.</param>
    /// <param name="before">The card to move before.</param>
    public void MoveCard(CardBase card, CardBase before)
    {
        if (card == null || before == null)
        {
            return;
        }
        
        // The stored card is found by model name. If none matches, nothing is changed or notified.
        var analyticsCard = GetCardByName(card.Name);
        
        if (analyticsCard == null)
        {
            return;
        }
        
        // The stored card takes the incoming card's position and size; the transaction is built
        // from the incoming card and before.
        SetDimensions(analyticsCard, card);

        var description = string.Format(Strings.MoveCardP0, card.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction(
                card,
                before,
                AnalyticsActionType.CardMoved
            )
            {
                Description = description
            }
        );

        // The selection moves only when the card shows in the selected view.
        if (CardExistsInCurrentView(analyticsCard))
        {
            SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);
        }
    }

    /// <summary>
    /// Resizes the card.
    /// </summary>
    public void ResizeCard(CardBase card, CardBase before)
    {
        if (card == null || before == null)
        {
            return;
        }
        
        var analyticsCard = GetCardByName(card.Name);
        
        if (analyticsCard == null)
        {
            return;
        }

        SetDimensions(analyticsCard, card);
        
        var description = string.Format(Strings.ResizeCardP0, card.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction(
                card,
                before,
                AnalyticsActionType.CardResized
            )
            {
                Description = description
            }
        );
        
        if (CardExistsInCurrentView(analyticsCard))
        {
            SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);
        }
    }

    #endregion
    
    #region Project Element Implementation

    ///<inheritdoc/>
    public string LicenseCode => GetType().ToString();	
    
	///<inheritdoc/>
	public IEnumerable<ILicensedConnector> SourceConnectors => Array.Empty<ILicensedConnector>();
		
	///<inheritdoc/>
	public IEnumerable<ILicensedConnector> DestinationConnectors => Array.Empty<ILicensedConnector>();

    #endregion

    public void ResetDirtyFlag()
    {
        if (_UndoManager != null)
        {
            // Records the current undo top as the clean point. With no undo manager, nothing is
            // recorded.
            _TopUndoAtLastResetDirty = UndoManager.Top;
        }
    }

    [XmlIgnore]
    public override bool IsDirty
    {
        get => CheckIfDirty();
        // Assigned values are discarded; the value comes only from the undo stack comparison.
        set => _ = value;
    }
    
    public bool CheckIfDirty()
    {
        if (_UndoManager == null)
        {
            return false;
        }
        
        // Dirty means the undo stack top has changed since ResetDirtyFlag. Without an undo
        // manager, this always reports clean.
        return _TopUndoAtLastResetDirty != UndoManager.Top;
    }
    
    /// <summary>
    /// The width of the grid on dashboard designer.
    /// </summary>
    public int GridWidth { get; set; } = 8;
    
    /// <summary>
    /// The height of the grid on dashboard designer.
    /// </summary>
    public int GridHeight { get; set; } = 5;

    
    /// <summary>
    /// The scale factor of the grid on dashboard designer.
    /// </summary>
    public double ScaleFactor { get; set; } = 1d;
    
    /// <summary>
    /// A list of cards.
    /// </summary>
    public CardList Cards { get; set; } = new();

    /// <summary>
    /// List that contains views in the dashboard designer.
    /// </summary>
    public readonly DashboardDiagramViewList Views = new();

    /// <summary>
    /// The currently selected view.
    /// </summary>
    public string SelectedView { get; set; }
    
    /// <summary>
    /// Loads the cards for each view.
    /// </summary>
    public void LoadViewCards()
    {
        foreach (DashboardView view in Views)
        {
            view.Cards.ForEach(x =>
            {
                // Matched through GetCardByName on the model's item data name. A view card whose
                // Name differs from that name keeps its own details. A matched view card then
                // shares the stored card's CardDetails object.
                var card = GetCardByName(x.Name);
                if (x is AnalyticsCard analyticsCard && card != null)
                {
                    analyticsCard.CardDetails = card.CardDetails;    
                }
            });
        }
    }

   

    /// <summary>
    /// Gets views that contain the specified card.
    /// </summary>
    /// <param name="card">The card to get views for.</param>
    public IEnumerable<DashboardView> GetViewsContainingCard(CardBase card)
    {
        // A non-AnalyticsCard or a null name yields no views. The method is lazy, so views are
        // searched only when the result is enumerated.
        if (card is not AnalyticsCard analyticsCard || analyticsCard.Name == null)
        {
            yield break;
        }
        
        foreach (DashboardView view in Views)
        {
            var cardInfo = view.Cards.FirstOrDefault(x => analyticsCard.Name == (x as AnalyticsCard)?.Name);
            
            if (cardInfo != null)
            {
                yield return view;
            }
        }
    }

    /// <summary>
    /// Adds a default view to the dashboard designer.
    /// </summary>
    public void AddDefaultView()
    {
        var info = new DashboardView()
        {
            Name = GetNextViewName() 
        };
        
        Views.Add(info);
    }

    /// <summary>
    /// Gets the view name at the specified index.
    /// </summary>
    /// <param name="index">The index of the view.</param>
    /// <returns></returns>
    public string GetViewName(int index)
    {
        // An out-of-range index and an unnamed view both give an empty string, never null.
        if (index > -1 && index < Views.Count)
        {
            return Views[index].Name ?? string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// Renames the specified view.
    /// </summary>
    /// <param name="newName">The new name of the view.</param>
    /// <param name="oldName">The old name of the view.</param>
    public void RenameView(string newName, string oldName)
    {
        if (newName == null || oldName == null)
        {
            return;
        }
        
        var txn = new AnalyticsDocumentTransaction(oldName, newName, AnalyticsActionType.RenameView)
        {
            Description = string.Format(Strings.RenameViewP0ToP1, oldName, newName)
        };

        Views.RenameView(txn, newName, oldName);
        NotifyObservers(txn);
    }

    /// <summary>
    /// Gets the next view name to be used during view addition.
    /// </summary>
    public string GetNextViewName()
    {
        return Views.GetNextViewName();
    }

    /// <summary>
    /// Adds and selects the specified view.
    /// </summary>
    /// <param name="info">The view to add and select.</param>
    public void AddAndSelectView(DashboardView info)
    {
        if (info == null)
        {
            return;
        }
        
        AddView(info, Views.Count);
        // ChangeCurrentView returns early when SelectedView is null. On a document with no
        // selected view, the new view is appended at the end but not selected.
        ChangeCurrentView(info.Name, SelectedView);
    }

    /// <summary>
    /// Adds the view to the specified index
    /// </summary>
    /// <param name="info">The view to add.</param>
    /// <param name="index">The index where the view will be added.</param>
    private void AddView(DashboardView info, int? index)
    {
        if (info == null || !index.HasValue)
        {
            return;
        }

        var txn = new AnalyticsDocumentTransaction(info, index, AnalyticsActionType.AddView)
        {
            Description = string.Format(Strings.AddViewP0, info.Name)
        };

        AddView(info, txn, index);
        NotifyObservers(txn);
    }

    /// <summary>
    /// Adds the view to the specified index
    /// </summary>
    /// <param name="info">The view to add.</param>
    /// <param name="index">The index where the view will be added.</param>
    private void AddView(
        DashboardView info,
        AnalyticsDocumentTransaction txn,
        int? index)
    {
        Views.InsertView(index, info);
    }

    /// <summary>
    /// Removes the view at the specified index.
    /// </summary>
    /// <param name="viewName">The name of the view to remove.</param>
    /// <param name="index">The index the view will be removed from.</param>
    public void RemoveView(string viewName, int? index)
    {
        // The last remaining view is never removed here. A null result from the list means nothing
        // was removed, and nothing is notified.
        if (viewName == null || Views.Count <= 1 || !index.HasValue)
        {
            return;
        }
        
        var txn = Views.RemoveView(viewName, index.Value);
        
        if (txn == null)
        {
            return;
        }

        // Runs after removal, so LastOrDefault picks from the remaining views. ChangeCurrentView
        // notifies its own transaction before the removal transaction is notified.
        ChangeViewIfNeeded(viewName);
        NotifyObservers(txn);
        
        return;

        void ChangeViewIfNeeded(string name)
        {
            if (name == SelectedView)
            {
                var lastTab = Views.LastOrDefault();
                if (lastTab != null)
                {
                    ChangeCurrentView(lastTab.Name, name);
                }
            }
        }
    }

    /// <summary>
    /// Changes current view in the dashboard designer.
    /// </summary>
    /// <param name="current">The current view.</param>
    /// <param name="previous">The previous view.</param>
    public void ChangeCurrentView(string current, string previous)
    {
        if (current == null || previous == null)
        {
            return;
        }
        
        var txn = new AnalyticsDocumentTransaction()
        {
            Description = string.Format(Strings.ChangeCurrentViewToP0, current),
            ActionType = AnalyticsActionType.ChangeView
        };
        
        ChangeCurrentView(current, previous, txn);
        NotifyObservers(txn);
    }
    
    /// <summary>
    /// Changes current view in the dashboard designer.
    /// </summary>
    /// <param name="current">The current view.</param>
    /// <param name="previous">The previous view.</param>
    /// <param name="txn">The transaction being done.</param>
    private void ChangeCurrentView(
        string current, 
        string previous,
        AnalyticsDocumentTransaction txn)
    {
        // Only the names are filled in; txn.Current and txn.Before must already exist on the
        // transaction.
        SelectedView = current;
        txn.Current.Name = current;
        txn.Before.Name = previous;
    }

    /// <summary>
    /// Moves the current view from one index to another.
    /// </summary>
    /// <param name="viewName">The name of the view to be moved. It will be verified to ensure that it exists.</param>
    /// <param name="removeIndex">The index of the view to remove.</param>
    /// <param name="insertIndex">The index to insert the view to.</param>
    public void MoveCurrentView(string viewName, int? removeIndex, int? insertIndex)
    {
        if (viewName == null || !insertIndex.HasValue || !removeIndex.HasValue)
        {
            return;
        }
        
        var view = Views.GetView(viewName);
        
        var txn = new AnalyticsDocumentTransaction(view, removeIndex, insertIndex, AnalyticsActionType.MoveView)
        {
            Description = string.Format(Strings.MoveViewP0, viewName)
        };

        Views.MoveView(view, removeIndex, insertIndex);
        NotifyObservers(txn);
    }

    /// <summary>
    /// Adds card in to undo redo group.
    /// </summary>
    private void AddCardInViewDocument(CardBase card, string viewName, int? index)
    {
        if (card?.Name == null || viewName == null || !index.HasValue)
        {
            return;
        }

        Views[viewName].AddCard(card, index.Value);
    }

    /// <summary>
    /// Remove a card from the group.
    /// </summary>
    /// <param name="card">The card to remove.</param>
    /// <param name="viewName">The view to remove the card from.</param>
    /// <param name="index">The index to remove the card from.</param>
    public void RemoveCardFromViewDocument(CardBase card, string viewName, int? index)
    {
        if (card == null || viewName == null || !index.HasValue)
        {
            return;
        }
        
        Views[viewName].RemoveCard(card, index);
    }
    
    private void MoveCardInViewDocument(CardBase before, CardBase after, string viewName)
    {
        if (before is null || after is null || viewName == null)
        {
            return;
        }

        Views[viewName].MoveCard(before, after);
    }

    private void ResizeCardInViewDocument(CardBase before, CardBase after, string viewName)
    {
        if (before is null || after is null || viewName == null)
        {
            return;
        }

        Views[viewName].ResizeCard(before, after);
    }

    
    private bool CardExistsInCurrentView(AnalyticsCard analyticsCard)
    {
        var returnValue = false;

        // With no selected view, the card counts as not shown, and callers skip the selection
        // broadcast.
        if ( string.IsNullOrEmpty(SelectedView) == false)
        {
            CardList cards = Views[SelectedView].Cards;
            returnValue = cards
                .Select(x => (x as AnalyticsCard)?.CardDetails)
                .AreAnyEqual(analyticsCard.CardDetails);
        }

        return returnValue;
    }

    #region Card Level Implementation
    
    /// <summary>
    /// Deletes the card from document.
    /// </summary>
    /// <param name="card">The card to delete.</param>
    /// <param name="index">The index to delete the card from.</param>
    private void DeleteCard(CardBase card, int? index)
    {
        if (card == null || !index.HasValue)
        {
            return;
        }
        
        // Removes by position. index must be the position of card, since the transaction records
        // both.
        Cards.RemoveAt(index.Value);
        
        var item = new AnalyticsDocumentTransactionItem
        {
            Card = card,
            Index = index,
        };
        
        var description = string.Format(Strings.DeleteCardP0, card.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction
            {
                Current = item,
                Description = description,
                ActionType = AnalyticsActionType.CardDeleted
            }
        );

        // The selection is cleared only when the deleted card's name matches the current model's
        // name.
        if (CurrentModel?.Name == card.Name)
        {
            SetCurrentModelAndBroadcast(null, null);
        }
    }
    
    /// <summary>
    /// Drop a card on a view.
    /// </summary>
    /// <param name="card">The card to drop.</param>
    /// <param name="view">The view to drop the card on.</param>
    /// <param name="index">The index to drop the card at.</param>
    public void DropCardOnView(CardBase card, DashboardView view, int? index)
    {
        if (card?.Name == null || view == null || !index.HasValue)
        {
            return;
        }
        
        var analyticsCard = GetCardByName(card.Name);
        
        // The incoming card must match a stored card that has details; otherwise nothing is
        // dropped or notified.
        if (analyticsCard?.CardDetails == null)
        {
            return;
        }
        
        SetDimensions(analyticsCard, card);
        
        ((AnalyticsCard)card).CardDetails = analyticsCard.CardDetails;
        
        var item = new AnalyticsDocumentTransactionItem
        {
            Card = card,
            View = view,
            Index = index,
        };
        
        var description = string.Format(Strings.DropCardP0OnP1, card.Name, view.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction
            {
                Current = item,
                Description = description,
                ActionType = AnalyticsActionType.CardDropped
            }
        );

        if (CardExistsInCurrentView(analyticsCard))
        {
            SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails.ItemData);
        }
    }

    /// <summary>
    /// Removes a card from a view.
    /// </summary>
    /// <param name="card">The card to remove.</param>
    /// <param name="view">The view to remove the card from.</param>
    /// <param name="index">The index to remove the card from.</param>
    public void RemoveCardFromView(CardBase card, DashboardView view, int? index)
    {
        if (card?.Name == null || view == null || !index.HasValue)
        {
            return;
        }
        
        var analyticsCard = GetCardByName(card.Name);

        if (analyticsCard?.CardDetails == null)
        {
            return;
        }
        
        SetDimensions(analyticsCard, card);

        var item = new AnalyticsDocumentTransactionItem
        {
            Card = card,
            View = view,
            Index = index,
        };
        
        var description = string.Format(Strings.RemoveCardP0FromP1, card.Name, view.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction
            {
                Current = item,
                Description = description,
                ActionType = AnalyticsActionType.CardRemoved
            }
        );   
    }
    
    private void AddChampionModel(string name)
    {
        // change to new item
        ResetChampionInDocument();
        // Read after all flags are cleared but before the name changes, so the transaction holds
        // the prior champion name.
        var before = ChampionModelName;
        ChampionModelName = name;

        SetChampionModel();
        var description = string.Format(Strings.DeclareP0ChampionModel, name);
        NotifyObservers(
            new AnalyticsDocumentTransaction(
                before,
                ChampionModelName,
                AnalyticsActionType.ChampionModelSelected
            )
            {
                Description = description
            }
        );

        // When name is null, the selection falls back to the card of the previous champion.
        var card = GetCardByName(name ?? before);
        SetCurrentModelAndBroadcast(card?.Name, card?.CardDetails?.ItemData);

        return;

        void SetChampionModel()
        {
            // A null name leaves no card flagged, since every flag was cleared above.
            if (name == null)
            {
                return;
            }
            
            var card = GetCardByName(name);
            
            if (card?.CardDetails == null)
            {
                return;
            }
            
            card.CardDetails.IsChampionModel = true;
        }
    }

    private void RemoveChampionModel()
    {
        ResetChampionInDocument();
        // Read before clearing, so the former champion's name goes into the description and the
        // transaction, and the selection moves to that card.
        var name = ChampionModelName;
        ChampionModelName = null;
        
        var description = string.Format(Strings.ResetChampionModelP0, name);
        NotifyObservers(
            new AnalyticsDocumentTransaction(
                name,
                ChampionModelName,
                AnalyticsActionType.ChampionModelUnselected
            )
            {
                Description = description
            }
        );

        var card = GetCardByName(name);
        SetCurrentModelAndBroadcast(card?.Name, card?.CardDetails?.ItemData);
    }

    /// <summary>
    /// Changes model properties and notifies observers. Observers are destinations in dashboard.
    /// </summary>
    /// <param name="itemData">Current item data.</param>
    /// <param name="itemDataBefore">Previously set item data.</param>
    public void ChangeModelProperties(FlowItemDataBase itemData, FlowItemDataBase itemDataBefore)
    {
        if (itemData?.Name == null || itemDataBefore?.Name == null)
        {
            return;
        }
        
        var analyticsCard = GetCardByName(itemData.Name);
        
        if (analyticsCard?.CardDetails == null)
        {
            return;
        }
        
        SetModel();

        var description = string.Format(Strings.ChangeModelPropertiesForP0, itemData.Name ?? itemDataBefore.Name ?? string.Empty);

        NotifyObservers(
            new AnalyticsDocumentTransaction(
                itemData,
                itemDataBefore,
                AnalyticsActionType.ModelPropertiesChanged
            )
            {
                Description = description
            }
        );

        SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);

        return;

        void SetModel()
        {
            analyticsCard.CardDetails.ItemData = itemData;

            // make sure to update CurrentModel so that field editor keeps on working. CurrentModel can either point
            // to the previous card, or to itemData. If it points to the itemDataBefore, then it will become invalid
            // as data source, card's name etc will be updated. By setting it to new data, we keep this working.
            if (CurrentModel != null && CurrentModel.Name == itemData.Name)
            {
                CurrentModel = itemData;
            }
        }
    }

    /// <summary>
    /// Updates the card's data source to the specified data source.
    /// </summary>
    /// <param name="card">The card to be modified.</param>
    /// <param name="dataSource">The data source to use.</param>
    public void UpdateCardSource(CardBase card, AnalyticsLayoutPropertiesChange properties, string dataSource)
    {
        if (card?.Name == null)
        {
            return;
        }
        
        var analyticsCard = GetCardByName(card.Name);
        
        if (analyticsCard?.CardDetails == null)
        {
            return;
        }

        // Captured before the overwrite, so the transaction keeps the old source. The description
        // can then tell a first assignment from a change: a null previous source gives
        // AddDataSourceForP0.
        var currentDataSource = analyticsCard.CardDetails.DataSource;
        analyticsCard.CardDetails.DataSource = dataSource;
        // properties must be non-null. SetItemData reads it without a check.
        SetItemData();
        analyticsCard.CardDetails.FieldQueries = properties.Query;
        
        var description = currentDataSource == null ? Strings.AddDataSourceForP0 : Strings.ChangeDataSourceForP0;
        description = string.Format(description, analyticsCard.Name);

        // no need for action modified since following sets new ItemData, that is, analyticsCard.CardDetails.Layout
        // will update table with latest info since these layouts refer to same actual object.

        var txn = new AnalyticsDocumentTransaction(
            currentDataSource,
            analyticsCard.CardDetails.DataSource,
            properties,
            AnalyticsActionType.DataSourceChanged
        ) {Description = description};
                
        txn.Current.Card = analyticsCard;
        NotifyObservers(txn);
        SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);

        void SetItemData()
        {
            analyticsCard.CardDetails.ItemData = properties.ItemData;
            // Clears cached expressions on the new item data, as ChangeLayout does.
            analyticsCard.CardDetails.ItemData?.ActionModified(null);
            
            if (CurrentModel != null)
            {
                if (CurrentModel.Name == properties.ItemData?.Name)
                {
                    // no need to do anything other than assignment because since we props the itemdata to model, 
                    // it'll reflect the changes
                    CurrentModel = properties.ItemData;
                }
            }
        }
    }

    /// <summary>
    /// Updates the terminal value layout value of the specified card.
    /// </summary>
    /// <param name="card">The card to modify layout value for.</param>
    /// <param name="properties">The properties of type <see cref="AnalyticsLayoutPropertiesChange"/>.</param>
    public void RenameField(
        CardBase card, 
        AnalyticsLayoutPropertiesChange properties)
    { 
        UpdateLayout(
            card,
            properties, 
            AnalyticsActionType.RenameField
        );
    }

    public void AddField(CardBase card, AnalyticsLayoutPropertiesChange properties)
    {                      
        UpdateLayout(
            card,
            properties,
            AnalyticsActionType.AddField
        );
    }

    public void DeleteField(CardBase card, AnalyticsLayoutPropertiesChange properties)
    {
        UpdateLayout(
            card,
            properties,
            AnalyticsActionType.DeleteField
        );
    }

    public void ChangeDependent(CardBase card, AnalyticsLayoutPropertiesChange properties)
    {        
        if (card?.Name == null)
        {
            return;
        }

        var analyticsCard = GetCardByName(card.Name);
        
        if (analyticsCard == null)
        {
            return;
        }

        ChangeLayout(
            analyticsCard,
            properties,
            AnalyticsActionType.DependentChanged
        );
        
        // Unlike UpdateLayout, this selects only the model, so any selected field is cleared.
        SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);
    }

    public void UpdateLayout(CardBase card, 
        AnalyticsLayoutPropertiesChange properties,
        AnalyticsActionType actionType = AnalyticsActionType.LayoutChanged)
    {
        if (card?.Name == null)
        {
            return;
        }

        var analyticsCard = GetCardByName(card.Name);
        
        if (analyticsCard == null)
        {
            return;
        }
        
        ChangeLayout(analyticsCard, properties, actionType);
        
        // Selects the field named properties.Field within the card's new item data. It is null
        // when the model has no layout or no such field, which leaves only the model selected.
        SetCurrentItemAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData, GetField(analyticsCard.CardDetails?.ItemData, properties.Field));

        RecordField GetField(FlowItemDataBase itemData, string field)
        {
            if (itemData is not IHasLayout hasLayout)
            {
                return null;
            }

            return hasLayout.Layout.Fields.Cast<RecordField>().Where(f => f.Name == field).FirstOrDefault();
        }
    }

    /// <summary>
    /// Changes the layout property of the specified card.
    /// </summary>
    /// <param name="analyticsCard">The card to modify the property for.</param>
    /// <param name="properties">The properties of type <see cref="AnalyticsLayoutPropertiesChange"/>.</param>
    /// <param name="actionType">
    /// The action type to use, by default it is
    /// <see cref="AnalyticsActionType.LayoutChanged"/>
    /// </param>
    public void ChangeLayout(AnalyticsCard analyticsCard,
        AnalyticsLayoutPropertiesChange properties,
        AnalyticsActionType actionType)
    {
        if (analyticsCard?.CardDetails == null)
        {
            return;
        }

        // Item data is swapped before the field lookup and before notification, so both work
        // against the new layout.
        SetItemData();
        SetCurrentField();
    
        analyticsCard.CardDetails.FieldQueries = properties.Query;

        var description = string.Format(Strings.ChangeLayoutForP0, analyticsCard.Name);
        
        // Can use the original to serialize/deserialize to get original itemdatabefore
        NotifyObservers(
            new AnalyticsDocumentTransaction(
                analyticsCard,
                properties,
                actionType
            )
            {
                Description = description
            }
        );

        void SetItemData()
        {
            analyticsCard.CardDetails.ItemData = properties.ItemData;
            
            // Reset cached expressions
            analyticsCard.CardDetails.ItemData?.ActionModified(null);
          
            if (CurrentModel != null)
            {
                if (CurrentModel.Name == properties.ItemData?.Name)
                {
                    // no need to do anything other than assignment because since we props the itemdata to model, 
                    // it'll reflect the changes
                    CurrentModel = properties.ItemData;
                }
            }
        }

        void SetCurrentField()
        {
            // Acts only when the selected field is the one this change concerns; other field
            // selections are left as they are.
            if (CurrentField != null && CurrentField.Name == properties.Field)
            {
                if (properties?.ItemData is not IHasLayout hasLayout)
                {
                    return;
                }

                // Looks the field up by name in the new layout, so CurrentField points at the
                // instance the card now holds rather than one from the replaced layout. If the
                // field is gone, the selection is cleared.
                var index = hasLayout.Layout.Fields.IndexOf(CurrentField.Name);

                if (index > -1)
                {
                    CurrentField = hasLayout.Layout.Fields[index] as RecordField;
                }
                else
                {
                    CurrentField = null;
                }
            }
        }
    }

    #endregion
    
    /// <summary>
    /// Gets the current model.
    /// </summary>
    [XmlIgnore]
    public FlowItemDataBase CurrentModel { get; set; } 

    /// <summary>
    /// Gets the current field.
    /// </summary>
    [XmlIgnore]            
    public RecordField CurrentField  { get; set; } 
    
    /// <summary>
    /// Gets or sets a value indicating whether card is in an expanded view.
    /// </summary>
    [XmlIgnore]
    public bool IsExpandedView { get; set; }

    public string ChampionModelName { get; set; } 
    
    /// <summary>
    /// Only the name is serialized. The model is looked up from the cards on each read, so it is
    /// null when no card's model has that name.
    /// </summary>
    [XmlIgnore]
    public FlowItemDataBase ChampionModel => GetChampionModel(ChampionModelName);

    public byte[] ModelFileBytes { get; set; } 
    
    /// <summary>
    /// Gets a value indicating whether Analytics Document is part of the project.
    /// </summary>
    public bool IsDocumentPartOfProject => JaldaLinContext.ProjectController?.FileExists(Name) ?? false;

    /// <summary>
    /// Creates a persister for Analytics Document.
    /// </summary>
    /// <param name="repository">Repository context.</param>
    /// <returns></returns>
    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new AnalyticsWorkbenchPersister(null, false);
    }

    /// <summary>
    /// Safely loads into memory the Analytics Document from the specified location.
    /// </summary>
    /// <param name="filePath">The document to load into memory.</param>
    /// <param name="repository">The repository to load from.</param>
    /// <param name="isRuntime">Indicates only runtime definition needs to be loaded.</param>
    /// <param name="context">The file context to be used during loading.</param>
    /// <returns></returns>
    /// <exception cref="TransferException">Wraps the actual exception into this one and re-throws.</exception>
    public static AnalyticsDocument Load(string filePath, IProjectContext repository, bool isRuntime = false, IFileContext context = null)
    {
        try
        {
            var persistor = new AnalyticsWorkbenchPersister(repository, isRuntime);
            var layout = persistor.LoadXmlFromFile(filePath, context);
            
            return layout;
        }
        catch (CPException ex)
        {           
            // Only CPException is wrapped; other exceptions pass through unchanged.
            throw new TransferException(ex);
        }
    }
    
    private FlowItemDataBase GetChampionModel(string name)
    {
        return name != null 
            ? GetActions().FirstOrDefault(x => x?.Name == name) 
            : null;
    }

    private IEnumerable<FlowItemDataBase> GetActions()
    {
        // The foreach casts every entry, so Cards must hold only AnalyticsCard instances or
        // enumeration throws InvalidCastException. It yields null for cards without details or
        // item data, and callers test for that.
        foreach (AnalyticsCard card in Cards)
        {
            yield return card?.CardDetails?.ItemData;
        }
    }

    /// <summary>
    /// Gets the card that holds the champion model.
    /// </summary>
    public AnalyticsCard GetChampionModelCard()
    {
        // The lambda casts each card, so a non-AnalyticsCard entry throws here too.
        return Cards.FirstOrDefault(card => ((AnalyticsCard)card).CardDetails?.IsChampionModel ?? false) as AnalyticsCard;
    }

    /// <summary>
    /// Declares the model of the specified card as champion model.
    /// </summary>
    /// <param name="card">The card holding the model.</param>
    public void AddChampionModel(AnalyticsCard card)
    {
        if (card?.CardDetails == null)
        {
            return;
        }

        AddChampionModel(card.CardDetails?.ItemData?.Name);
    }

    /// <summary>
    /// Resets the champion model if the specified card holds it.
    /// </summary>
    /// <param name="card">The card holding the model.</param>
    public void RemoveChampionModel(AnalyticsCard card)
    {
        // Proceeds only when the card's model name equals the champion's name; null on both sides
        // counts as equal.
        if (card?.CardDetails?.ItemData?.Name != ChampionModel?.Name)
        {
            return;
        }

        RemoveChampionModel();
    }

    ///<summary>
    /// Gets the card associated with the current model.
    ///</summary>
    public AnalyticsCard GetCardByCurrentModel()
    {
        if (CurrentModel == null)
        {
            return null;
        }

        // Matches the item data object itself with ==, unlike GetCardByName. It finds a card only
        // while CurrentModel is that card's item data.
        return Cards.FirstOrDefault(card => (card as AnalyticsCard)?.CardDetails?.ItemData == CurrentModel) as AnalyticsCard;
    }

    /// <summary>
    /// Gets the card associated with the specified name.
    /// </summary>
    /// <param name="name">The name of the card to get.</param>
    /// <returns></returns>
    public AnalyticsCard GetCardByName(string name)
    {
        if (name == null)
        {
            return null;
        }
        
        // Matches on the item data name, not on CardBase.Name. Cards without details or item data
        // never match, and the first match wins.
        return Cards
            .FirstOrDefault(card => (card as AnalyticsCard)?.CardDetails?.ItemData?.Name == name) as AnalyticsCard;
    }

    /// <summary>
    /// Copies the position and size of one card to another.
    /// </summary>
    /// <param name="dest">The card to copy to.</param>
    /// <param name="source">The card to copy from.</param>
    private void SetDimensions(CardBase dest, CardBase source)
    {
        dest.XCord = source.XCord;
        dest.YCord = source.YCord;
        dest.Width = source.Width;
        dest.Height = source.Height;
    }

    public string GetUniqueModelName(string name)
    {
        return Cards.GetUniqueName(name);
    }

    protected override Type DocumentTransactionType => typeof(AnalyticsDocumentTransaction);

    public override void ApplyChanges(DocumentTransactionBase transaction)
    {
        // Only AnalyticsDocumentTransaction is accepted, matching DocumentTransactionType; any
        // other transaction type throws InvalidCastException here.
        var rdt = (AnalyticsDocumentTransaction)transaction;
        // The timestamp is set before dispatch, so it changes even when the action type is unknown
        // and the default branch throws.
        UpdateDtTm = DateTime.Now;

        // Each case replays through the same mutator the user action used. That mutator's own
        // NotifyObservers call and selection broadcast therefore run again on replay.
        switch (rdt.ActionType)
        {
            case AnalyticsActionType.AddView:
                AddView(rdt.Current.View, rdt.Current.Index);
                break;
            case AnalyticsActionType.RemoveView:
                RemoveView(rdt.Current.Name, rdt.Current.Index);
                break;
            case AnalyticsActionType.MoveView:
                MoveCurrentView(rdt.Current.View?.Name, rdt.Before.Index, rdt.Current.Index);
                break;
            case AnalyticsActionType.RenameView:
                RenameView(rdt.Current.Name, rdt.Before.Name);
                break;
            case AnalyticsActionType.ChangeView:
                ChangeCurrentView(rdt.Current.Name, rdt.Before.Name);
                break;
            case AnalyticsActionType.CardAdded:
                AddCard(rdt.Current.Card, rdt.Current.Index);
                break;  
            case AnalyticsActionType.CardDeleted:
                DeleteCard(rdt.Current.Card, rdt.Current.Index);
                break;  
            case AnalyticsActionType.CardDropped:
                HandleCardDropped();
                break;  
            case AnalyticsActionType.CardRemoved:
                HandleCardRemoved();
                break;
            case AnalyticsActionType.ChampionModelSelected:
                AddChampionModel(rdt.Current.Name);
                break;  
            case AnalyticsActionType.ChampionModelUnselected:
                RemoveChampionModel();
                break;
            case AnalyticsActionType.ModelPropertiesChanged:
                ChangeModelProperties(rdt.Current.ItemData, rdt.Before.ItemData);
                break;
            case AnalyticsActionType.DataSourceChanged:
                UpdateCardSource(
                    rdt.Current.Card,
                    new AnalyticsLayoutPropertiesChange(
                        rdt.Current.ItemData,
                        rdt.Before.ItemData,
                        rdt.Current.Query,
                        rdt.Before.Query
                    ),
                    rdt.Current.Name
                );
                break;
            case AnalyticsActionType.LayoutChanged:
                UpdateLayout(
                    rdt.Current.Card,
                    new AnalyticsLayoutPropertiesChange(
                        rdt.Current.ItemData,
                        rdt.Before.ItemData,
                        rdt.Current.Query,
                        rdt.Before.Query,
                        rdt.Current.Name),
                    AnalyticsActionType.LayoutChanged);
                break;
            case AnalyticsActionType.DependentChanged:
                ChangeDependent(
                    rdt.Current.Card,
                    new AnalyticsLayoutPropertiesChange(
                        rdt.Current.ItemData,
                        rdt.Before.ItemData,
                        rdt.Current.Query,
                        rdt.Before.Query,
                        rdt.Current.Name));
                break;
            case AnalyticsActionType.RenameField:
                RenameField(
                    rdt.Current.Card,
                    new AnalyticsLayoutPropertiesChange(
                        rdt.Current.ItemData,
                        rdt.Before.ItemData,
                        rdt.Current.Query,
                        rdt.Before.Query,
                        rdt.Current.Name,
                        rdt.Before.Name));
                break;
            case AnalyticsActionType.CardMoved:
                HandleCardMovedDocument();
                break;
            case AnalyticsActionType.CardResized:
                HandleCardResized();
                break;
            case AnalyticsActionType.CardRenamed:
                RenameCard(rdt.Before.Card, rdt.Current.Card?.Name);
                break;  
            case AnalyticsActionType.CardExpanded:
                ExpandCard(rdt.Current.Card);
                break;  
            case AnalyticsActionType.CardMinimized:
                MinimizeCard(rdt.Current.Card);
                break;              
            case AnalyticsActionType.AddField:
                AddField(rdt.Current.Card, new AnalyticsLayoutPropertiesChange(
                    rdt.Current.ItemData,
                    rdt.Before.ItemData,
                    rdt.Current.Query,
                    rdt.Before.Query,
                    rdt.Current.Name)
                );
                break;
            case AnalyticsActionType.DeleteField:
                DeleteField(rdt.Current.Card, new AnalyticsLayoutPropertiesChange(
                    rdt.Current.ItemData,
                    rdt.Before.ItemData,
                    rdt.Current.Query,
                    rdt.Before.Query,
                    rdt.Current.Name)
                );
                break;
            default:
                throw new TransferException(
                    string.Format(Messages.UnexpectedActionTypeP0.Text, rdt.ActionType));
        }

        return;

        void HandleCardMovedDocument()
        {
            // The view's card list is moved first, then MoveCard copies position and size from the
            // Current card onto the stored card and notifies. The argument order flips between the
            // two calls. Only the currently selected view's list is changed.
            MoveCardInViewDocument(rdt.Before.Card, rdt.Current.Card, SelectedView);
            MoveCard(rdt.Current.Card, rdt.Before.Card);
        }

        void HandleCardResized()
        {
            // Same order as a move. The selected view's list is resized first, then ResizeCard
            // copies the Current card's dimensions onto the stored card and notifies.
            ResizeCardInViewDocument(rdt.Before.Card, rdt.Current.Card, SelectedView);
            ResizeCard(rdt.Current.Card, rdt.Before.Card);
        }

        void HandleCardDropped()
        {
            // DropCardOnView does not insert into the view's list, so the insertion is done here
            // first. With a null view name the insertion is skipped, and DropCardOnView also
            // returns early.
            AddCardInViewDocument(rdt.Current.Card, rdt.Current.View?.Name, rdt.Current.Index);
            DropCardOnView(rdt.Current.Card, rdt.Current.View, rdt.Current.Index);
        }

        void HandleCardRemoved()
        {
            // RemoveCardFromView does not touch the view's list, so the removal from the list is
            // done here first.
            RemoveCardFromViewDocument(rdt.Current.Card, rdt.Current.View?.Name, rdt.Current.Index);
            RemoveCardFromView(rdt.Current.Card, rdt.Current.View, rdt.Current.Index);
        }
    }
    
    /// <summary>
    /// Rename a card.
    /// </summary>
    /// <param name="card">
    /// The card to apply name changes to. It is one used since it also carries actual changed state. Before card
    /// only has previous state information.</param>
    /// <param name="name">The updated name.</param>
    /// <exception cref="CPException">
    /// Thrown when a name already exists in an inheriting document model.
    /// </exception>
    public void RenameCard(CardBase card, string name)
    {
        if (card?.Name == null || name == null)
        {
            return;
        }

        var analyticsCard = GetCardByName(card.Name);

        if (analyticsCard?.CardDetails == null)
        {
            return;
        }
        
        // Duplicate names are refused before anything changes, so a failed rename leaves cards,
        // views and the champion name as they were.
        if (Cards.Contains(name))
        {
            throw new CPException(
                string.Format(Messages.CannotRenameCard_AMemberWithNameP0AlreadyExists.Text, name));
        }
       
        // Cloned through XML serialization before any renaming, so before keeps the old name. It
        // serves both as the lookup key for views and as the prior state stored in the
        // transaction.
        var before = XmlConverter.CloneWithXmlSerialization(analyticsCard);

        // GetViewsContainingCard is lazy. Each view's list is searched with before's old name just
        // before that same view is renamed.
        void RenameInViews()
        {
            var views = GetViewsContainingCard(before);
            
            foreach (var view in views)
            {
                view.Cards.Rename(before.Name, name);
            }
        }

        Cards.Rename(analyticsCard.Name, name);
        analyticsCard.CardDetails.Name = name;
        // Must follow the CardDetails rename, so that ChampionModelName takes the new name when
        // this card is the champion.
        UpdateChampionModelName(analyticsCard.CardDetails);
        RenameInViews();

        var description = string.Format(Strings.RenameCardP0ToP1, before.Name, name);

        NotifyObservers(
            new AnalyticsDocumentTransaction(analyticsCard, before,
                AnalyticsActionType.CardRenamed)
            {
                Description = description
            }
        );
                
        SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);
    }

    /// <summary>
    /// Updates the champion model name, if the model provided is the old name.
    /// </summary>
    /// <param name="analyticsCardDetails">Model to check if it is champion.</param>
    private void UpdateChampionModelName(AnalyticsCardDetails analyticsCardDetails)
    {
        if (analyticsCardDetails.IsChampionModel)
        {
            ChampionModelName = analyticsCardDetails.Name;
        }
    }

    public void ExpandCard(CardBase card)
    {
        if (card?.Name == null)
        {
            return;
        }
        
        var analyticsCard = GetCardByName(card.Name);
        if (analyticsCard == null)
        {
            return;
        }
        
        var item = new AnalyticsDocumentTransactionItem
        {
            Card = analyticsCard,
        };

        // The description names whichever view is selected at the time of the call.
        var description = string.Format(Strings.ChangeP0ToExpandedViewForP1, SelectedView, analyticsCard.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction
            {
                Current = item,
                Description = description,
                ActionType = AnalyticsActionType.CardExpanded
            }
        );
        
        if (CardExistsInCurrentView(analyticsCard))
        {
            SetCurrentModelAndBroadcast(analyticsCard.Name, analyticsCard.CardDetails?.ItemData);
        }
    }

    public void MinimizeCard(CardBase card)
    {
        if (card?.Name == null)
        {
            return;
        }

        var analyticsCard = GetCardByName(card.Name);
        if (analyticsCard == null)
        {
            return;
        }
        
        // Unlike ExpandCard, minimizing leaves the selection unchanged.
        var item = new AnalyticsDocumentTransactionItem
        {
            Card = analyticsCard,
        };

        var description = string.Format(Strings.ChangeExpandedViewToP0ForP1, SelectedView, analyticsCard.Name);
        
        NotifyObservers(
            new AnalyticsDocumentTransaction
            {
                Current = item,
                Description = description,
                ActionType = AnalyticsActionType.CardMinimized
            }
        );
    }

    
    
    public void SetCurrentModelAndBroadcast(string name, FlowItemDataBase model)
    {
        // Any model selection clears the field selection. Values are set before the event, so
        // handlers reading CurrentModel or CurrentField see the new ones.
        CurrentModel = model;
        CurrentField = null;
        RaiseCurrentItemSelectionChangedEvent(name, model);
    }

    public void SetCurrentFieldAndBroadcast(RecordField field)
    {
        SetCurrentItemAndBroadcast(CurrentModel?.Name, CurrentModel, field);
    }

    public void SetCurrentItemAndBroadcast(string name, FlowItemDataBase model, RecordField field)
    {
        // Model and field are set together before the event, so handlers see a matching pair.
        CurrentModel = model;
        CurrentField = field;
        
        RaiseCurrentItemSelectionChangedEvent(name, model, field?.Name);
    }

    public void RaiseCurrentCardLoadedEvent()
    {
        // Reports the stored selection rather than passed-in values, so it reflects whatever was
        // set last.
        CurrentCardLoaded?.Invoke(this, new SmdLayoutRefreshEventArgs
        {
            SelectedModelName = CurrentModel?.Name,
            SelectedModel = CurrentModel,
            SelectedFieldName = CurrentField?.Name
        });
    }

    private void RaiseCurrentItemSelectionChangedEvent(string modelName, FlowItemDataBase model,
        string fieldName = null)
    {
        CurrentItemSelectionChanged?.Invoke(this, new SmdLayoutRefreshEventArgs
        {
            SelectedModelName = modelName,
            SelectedModel = model,
            SelectedFieldName = fieldName
        });
    }

    private void ResetChampionInDocument()
    {
        foreach (FlowItemDataBase action in GetActions())
        {
            if (action is ISupportsChampionModel supportsChampionModel)
            {
                supportsChampionModel.IsChampionModel = false;
            }
        }
    }
}
