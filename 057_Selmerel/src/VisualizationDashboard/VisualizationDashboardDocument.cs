/*
 * Models a dashboard as a grid of cards that XmlSerializer can save, including plain, analytics
 * and model comparison cards. Moving or resizing a card first snapshots it with an XML round-trip
 * clone, copies position or size from a target card, then notifies observers with a
 * DashboardDocumentTransaction holding the snapshot and the live card; ApplyChanges replays such a
 * transaction by its action type. Analytics card details reach their data source, fields, name and
 * champion flag through a wrapped flow item data object. DashboardView repeats the card operations
 * for a named view, and DashboardDiagramViewList keeps views ordered under generated unique names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Persistence;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.Transfer.Memory;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.VisualizationDashboard
{
    [Serializable, XmlInclude(typeof(Card))]
    public class VisualizationDashboardDocument : ObservedDocument, ISupportsDashboard
    {
        protected override Type DocumentTransactionType => typeof(DocumentTransactionBase);
        public string DashboardTitle { get; set; } = Strings.DefaultDashboardTitle;

        /// <summary>
        /// New documents start with a 12 by 8 grid and a scale factor of 1.
        /// </summary>
        public int GridWidth { get; set; } = 12;

        public int GridHeight { get; set; } = 8;

        public double ScaleFactor { get; set; } = 1;
        
        public CardList Cards { get; set; } = new CardList();

        /// <summary>
        /// Does nothing, and notifies no one, when either card is null. Only the four position
        /// values are copied; width and height stay. Example: a card at XCord 0, YCord 0 moved to a
        /// target at 3, 2 ends at 3, 2, while the Before clone still holds 0, 0.
        /// </summary>
        public void MoveCard(CardBase card, CardBase after)
        {
            if (card == null || after == null)
            {
                return;
            }

            // An XML round-trip copy rather than a reference, so the snapshot keeps the old values
            // after card is changed below.
            var before = XmlConverter.CloneWithXmlSerialization(card);

            card.XAxis = after.XAxis;
            card.YAxis = after.YAxis;
            card.XCord = after.XCord;
            card.YCord = after.YCord;

            // Current holds the live, already moved card and Before holds the snapshot;
            // ToggleForUndo later swaps them.
            NotifyObservers(new DashboardDocumentTransaction(card, before, DashboardActionType.CardMoved)
            {
                Description = Strings.MoveCard
            });
        }

        /// <summary>
        /// Same flow as MoveCard, but copies only Width and Height; the position stays.
        /// </summary>
        public void ResizeCard(CardBase card, CardBase after)
        {
            if (card == null || after == null)
            {
                return;
            }

            var before = XmlConverter.CloneWithXmlSerialization(card);

            card.Width = after.Width;
            card.Height = after.Height;

            NotifyObservers(new DashboardDocumentTransaction(card, before, DashboardActionType.CardResized)
            {
                Description = Strings.ResizeCard
            });
        }

        public bool IsDeployedDashboard { get; set; }

        public bool IsPublishingDefaultDashboard { get; set; }
        public void AddCard(CardBase card, int? index)
        {
            if (!index.HasValue)
            {
                return;
            }

            Cards.Insert(index.Value, card);
        }

        public void RemoveCard(CardBase card, int? index)
        {
            if (!index.HasValue)
            {
                return;
            }

            Cards.RemoveAt(index.Value);
        }

        public string GetUniquePlotName(string name) => Cards.GetUniqueName(name);
        
        /// <summary>
        /// Replays a transaction, where Before.Card is the card changed and Current.Card supplies
        /// the values; any other transaction type fails the cast. After ToggleForUndo, Before is
        /// the live card and Current the old snapshot, so a move from 0, 0 to 3, 2 is undone by
        /// putting the live card back at 0, 0. Replay goes through MoveCard or ResizeCard, which
        /// notify observers with a fresh transaction.
        /// </summary>
        public override void ApplyChanges(DocumentTransactionBase transaction)
        {
            var changeSet = (DashboardDocumentTransaction)transaction;

            // Stamped with local time before dispatch, so the timestamp changes even when an
            // unknown action type throws below.
            UpdateDtTm = DateTime.Now;

            switch (changeSet.ActionType)
            {
                case DashboardActionType.CardMoved:
                    MoveCard(changeSet.Before.Card, changeSet.Current.Card);
                    break;
                case DashboardActionType.CardResized:
                    ResizeCard(changeSet.Before.Card, changeSet.Current.Card);
                    break;

                default:
                    // Only moves and resizes can be replayed; every other action type throws a
                    // TransferException naming it.
                    throw new TransferException(string.Format(Messages.UnexpectedActionTypeP0.Text, changeSet.ActionType));
            }
        }

        public override IObjectPersister CreatePersister(IProjectContext repository = null) => new VisualizationDashboardPersister();
    }

    /// <summary>
    /// Card whose details hold an analytics flow item; the dimension-based constructors map
    /// CurrentLocationX and CurrentLocationY to the base XAxis and YAxis and keep XCord and YCord.
    /// </summary>
    [Serializable]
    public class AnalyticsCard : CardBase
    {
        public AnalyticsCard()
        {
        }

        public AnalyticsCard(int xAxis, int yAxis, int xCord, int yCord) : base(xAxis, yAxis, xCord, yCord)
        {
        }

        public AnalyticsCard(CardDimensions dimensions) : base(dimensions.CurrentLocationX, dimensions.CurrentLocationY, dimensions.XCord, dimensions.YCord)
        {
        }

        public AnalyticsCard(CardDimensions dimensions, int width, int height) : base(dimensions.CurrentLocationX, dimensions.CurrentLocationY, width, height, dimensions.XCord, dimensions.YCord)
        {
        }

        public AnalyticsCardDetails CardDetails { get; set; }
    }

    [Serializable]
    public class AnalyticsCardDetails : CardDetailsBase
    {
        /// <summary>
        /// Rebuilt on every read from the item data's layout, so it is empty when ItemData has no
        /// layout.
        /// </summary>
        public List<RecordField> RecordFields => GetFields();
        public string FieldQueries { get; set; }
        /// <summary>
        /// Proxies to ItemData when it supports champion models; otherwise it reads false and
        /// assignments are dropped.
        /// </summary>
        public bool IsChampionModel { get => (ItemData as ISupportsChampionModel)?.IsChampionModel ?? false; set { if (ItemData is ISupportsChampionModel championModel) championModel.IsChampionModel = value; } }
        public int ScriptIndex { get; set; }
        public int CurrentGraph { get; set; }
        public int RecordCount { get; set; }
        private string _dataSource;

        /// <summary>
        /// Setting the source regenerates Query from it, replacing any earlier value, and passes
        /// the name to ItemData when it supports data sources; a null source becomes an empty
        /// identifier for the query only.
        /// </summary>
        public string DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                Query = new AtlReadFromSource(new AeIdentifier(_dataSource ?? string.Empty)).GenerateCode();

                if (ItemData is ISupportsDataSource dataSource)
                {
                    dataSource.SourceName = _dataSource;
                }
            }
        }

        public string Query { get; set; }

        public string FullQuery => Query + FieldQueries;

        /// <summary>
        /// Returns a new list each time, so changes to it do not reach the layout; each field is
        /// cast to RecordField.
        /// </summary>
        private List<RecordField> GetFields()
        {
            var fields = new List<RecordField>();

            if (ItemData is IHasLayout layout)
            {
                foreach (RecordField field in layout.Layout.Fields)
                {
                    fields.Add(field);
                }
            }

            return fields;
        }

        [XmlIgnore]
        public bool IsExpandedInTree { get; set; }
    }

    public class CardDimensions
    {
        public CardDimensions(int currentLocationX, int currentLocationY, int xCord, int yCord)
        {
            CurrentLocationX = currentLocationX;
            CurrentLocationY = currentLocationY;
            XCord = xCord;
            YCord = yCord;
        }

        public int CurrentLocationX { get; }
        public int CurrentLocationY { get; }
        public int UnitHeight { get; }
        public int UnitWidth { get; }
        public int XCord { get;  }
        public int YCord { get; }
    }

    [Serializable]
    public class Card : CardBase
    {
        public string MetricCardBackColor { get; set; } = "#01449e";

        public Card()
        {

        }

        public Card(int XAxis, int YAxis, int xCord, int yCord) : base(XAxis, YAxis, xCord, yCord)
        {

        }

        public string HtmlFilePath { get; set; }

        public bool IsDeployedPlot { get; set; }

        public Endpoint DeployedPlot { get; set; }
    }

    /// <summary>
    /// These XmlInclude attributes let CardList, typed on CardBase, save and load all three
    /// subclasses; a new card subclass needs its own attribute here.
    /// </summary>
    [Serializable, XmlInclude(typeof(Card)), XmlInclude(typeof(AnalyticsCard)), XmlInclude(typeof(ModelComparisonCard))]
    public class CardBase: INamed
    {
        public string Name { get; set; }
        public int Width { get; set; } = 1;
        public int Height { get; set; } = 1;

        public CardBase()
        {

        }

        public CardBase(int xAxis, int yAxis, int xCord, int yCord)
        {
            XAxis = xAxis;
            YAxis = yAxis;
            XCord = xCord;
            YCord = yCord;
        }

        public CardBase(int xAxis, int yAxis, int width, int height, int xCord, int yCord) : this(xAxis, yAxis, xCord, yCord)
        {
            Width = width;
            Height = height;
        }

        public int UnitWidth { get; set; }
        public int UnitHeight { get; set; }
        public int XAxis { get; set; }
        public int YAxis { get; set; }
        public int XCord { get; set; }
        public int YCord { get; set; }
    }

    /// <summary>
    /// Lists each flow item data subtype that ItemData and ItemDataList may hold; XmlSerializer
    /// fails on a derived type not named here, so new subtypes need an attribute.
    /// </summary>
    [XmlInclude(typeof(DataflowItemDataTimeSeriesSmoothing))]
    [XmlInclude(typeof(DataflowItemDataLinearRegression))]
    [XmlInclude(typeof(DataflowItemDataGeneralizedLinearModel))]
    [XmlInclude(typeof(DataflowItemDataCorrelationAnalysis))]
    [XmlInclude(typeof(DataflowItemDataLineCharts))]
    [XmlInclude(typeof(DataflowItemDataBasicPlots))]
    [XmlInclude(typeof(DataflowItemDataModelComparison))]
    [XmlInclude(typeof(DataflowItemDataContingencyTable))]
    [XmlInclude(typeof(DataflowItemDataPreAnalyticsTesting))]
    [XmlInclude(typeof(DataflowItemDataDecisionTree))]
    [XmlInclude(typeof(DataflowItemDataAutoML))]
    [XmlInclude(typeof(DataflowItemDataBarCharts))]
    [XmlInclude(typeof(DataflowItemDataPieCharts))]
    [XmlInclude(typeof(DataflowItemDataDistributionPlots))]


    public class CardDetailsBase
    {
        /// <summary>
        /// Read and written through ItemData: reading gives an empty string without it, and setting
        /// calls Rename from the current name to the new one, doing nothing when ItemData is null.
        /// </summary>
        public string Name { get => ItemData?.Name ?? string.Empty; set => ItemData?.Rename(ItemData.Name, value); }
        public List<FlowItemDataBase> ItemDataList { get; set; } = new List<FlowItemDataBase>();
        public string Template { get; init; }
        public FlowItemDataBase ItemData { get; set; }
    }

    public class DashboardDiagramViewList : NamedObjectList<DashboardView>
    {
        /// <summary>
        /// Renames between a Remove and an Add rather than in place; an unknown oldName changes
        /// nothing.
        /// </summary>
        public void RenameView(AnalyticsDocumentTransaction transaction, string newName, string oldName)
        {
            if (!TryGet(oldName, out var view))
            {
                return;
            }

            Remove(view);

            view.Name = newName;

            Add(view);
        }

        /// <summary>
        /// Example: views named with 1, 2 and 4 give Count 3, so the first candidate uses 4; it
        /// exists, so the loop moves on to 5.
        /// </summary>
        public string GetNextViewName()
        {
            var counter = Count + 1;

            string GetNextName() => string.Format(Strings.ViewP0, counter++);

            var name = GetNextName();

            //we may have removed a view that changes counter
            //so we need to keep incrementing until we get a name
            //that doesn't already exist
            while (Contains(name))
            {
                name = GetNextName();
            }

            return name;
        }

        /// <summary>
        /// Returns null when the name is unknown; otherwise it builds the transaction first, so the
        /// view and index are kept for undo, then removes the entry at index.
        /// </summary>
        internal AnalyticsDocumentTransaction RemoveView(string viewName, int index)
        {
            if (!TryGet(viewName, out var view))
            {
                return null;
            }

            var transaction = new AnalyticsDocumentTransaction(view, index, AnalyticsActionType.RemoveView)
            {
                Description = string.Format(Strings.RemoveViewP0, viewName)
            };

            RemoveAt(index);
            return transaction;
        }

        internal DashboardView GetView(string name)
        {
            return GetValueOrDefault(name);
        }

        internal void InsertView(int? index, DashboardView info)
        {
            if (!index.HasValue)
            {
                return;
            }

            Insert(index.Value, info);
        }

        /// <summary>
        /// Both indexes are needed; removal happens first, so insertIndex counts positions after
        /// removal. Example: in [A, B, C], moving A from 0 to 2 gives [B, C], then [B, C, A].
        /// </summary>
        internal void MoveView(DashboardView info, int? removeIndex, int? insertIndex)
        {
            if (removeIndex != null && insertIndex != null)
            {
                RemoveAt(removeIndex.Value);
                Insert(insertIndex.Value, info);
            }
        }
    }

    /// <summary>
    /// Counterpart of the document's card operations for one named view; these changes raise no
    /// notifications, and cards are matched by name rather than by reference.
    /// </summary>
    public class DashboardView : ISupportsDashboard, INamed
    {
        public CardList Cards { get; set; } = new CardList();
        public DashboardView()
        {
        }

        public string Name { get; set; }
        public int GridWidth { get; set; }
        public int GridHeight { get; set; }
        public double ScaleFactor { get; set; }
        public bool IsDeployedDashboard { get; set; }

        public void AddCard(CardBase card, int? index)
        {
            if (card == null || !index.HasValue)
            {
                return;
            }

            Cards.Insert(index.Value, card);
        }

        public void RemoveCard(CardBase card, int? index)
        {
            if (!index.HasValue)
            {
                return;
            }

            Cards.RemoveAt(index.Value);
        }

        /// <summary>
        /// before supplies only the name used to find the card and must not be null; a null name or
        /// no match changes nothing. Only the position is copied from after.
        /// </summary>
        public void MoveCard(CardBase before, CardBase after)
        {
            var cardToUpdate = GetCardByName(before.Name);
            if (cardToUpdate == null)
            {
                return;
            }

            cardToUpdate.XAxis = after.XAxis;
            cardToUpdate.YAxis = after.YAxis;
            cardToUpdate.XCord = after.XCord;
            cardToUpdate.YCord = after.YCord;
        }

        /// <summary>
        /// Finds the card the same way as MoveCard and copies only Width and Height.
        /// </summary>
        public void ResizeCard(CardBase before, CardBase after)
        {
            var cardToUpdate = GetCardByName(before.Name);
            if (cardToUpdate == null)
            {
                return;
            }

            cardToUpdate.Width = after.Width;
            cardToUpdate.Height = after.Height;
        }

        /// <summary>
        /// With duplicate names, the first card in list order wins.
        /// </summary>
        private CardBase GetCardByName(string name)
        {
            if (name == null)
            {
                return null;
            }

            return Cards.FirstOrDefault(card => card.Name == name);
        }
    }

    public class CardList : NamedObjectList<CardBase>
    {
        public CardList()
        {
        }
    }

    [Serializable]
    public class ModelComparisonCard : AnalyticsCard
    {
        public ModelClassType ComparisonModelsType;

        public ModelComparisonCard() { }
        public ModelComparisonCard(int XAxis, int YAxis, int UnitWidth, int UnitHeight) : base(XAxis, YAxis, UnitWidth, UnitHeight) { }
        public ModelComparisonCard(CardDimensions dimensions) : base(dimensions) { }
        public ModelComparisonCard(CardDimensions dimensions, int width, int height): base(dimensions, width, height) { }
    }
}
