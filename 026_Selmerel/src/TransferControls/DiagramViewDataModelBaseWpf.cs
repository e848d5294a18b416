/*
 * Provides a WPF diagram view over a data-model document. It covers display options that redraw
 * the diagram, a link mode for drawing relationships between entities, drag-and-drop of tables and
 * entities, and keyboard delete, rename and escape. It also starts long model operations such as
 * reverse engineering, the various builders, unions and key detection. Reverse engineering passes
 * its inputs through fields: callers fill _ReDBInfo, DataModelDocumentBase and _ReSelectedTables,
 * then call RunModelProcess. RunModelProcess starts a worker thread and creates _ProgressForm,
 * which the operations and WriteOutput later read. Candidate key detection runs as server
 * background tasks whose results are routed back to the caller's callback through dictionaries
 * keyed by a generated id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataVault;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.WPF.WPFWrappers.Helper;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;
using IDataObject = System.Windows.IDataObject;
using DataVaultModelBuilderOptions = Selmerel.Transfer.DataVault.DataVaultModelBuilderOptions;

namespace Selmerel.TransferControls
{
	public class DiagramViewDataModelBaseWpf : DiagramViewFlowBaseWpf, ISupportsAutoFitAll
	{
		/// <summary>
		/// Lets the modal progress form's ShowDialog be passed to Dispatcher.Invoke as a typed
		/// delegate returning the dialog result.
		/// </summary>
		private delegate bool? ShowProgress();

		/// <summary>
		/// Maps the GUID string written into a foreign-key detection context to the callback that
		/// should receive its relationships; entries are removed once their result is delivered.
		/// </summary>
		private readonly Dictionary<string, Action<ForeignKeyDetector.Relationship[]>> _pendingForeignKeyCallbacks = new();

		/// <summary>
		/// Same scheme as the foreign-key map, for candidate primary keys: for each entity name, an
		/// array of candidate keys, each key being an array of field names.
		/// </summary>
		private readonly Dictionary<string, Action<Dictionary<string, string[][]>>> _pendingPrimaryKeyCallbacks = new();

		private static readonly Color NormalFlowColor = Colors.Green;

		private static readonly Color ErrorFlowColor = Colors.Red;

		/// <summary>
		/// Shared static brushes and pens built from the green and red colours above; the pens have
		/// width 1.0.
		/// </summary>
		public static readonly SolidColorBrush NormalBrush = new SolidColorBrush(NormalFlowColor);

		public static readonly SolidColorBrush ErrorBrush = new SolidColorBrush(ErrorFlowColor);

		public static readonly Pen NormalPen = new Pen(NormalBrush, 1.0);

		public static readonly Pen ErrorPen = new Pen(ErrorBrush, 1.0);

		private LinkMode _LinkMode;

		private IOutputWindow _OutputWindow;

		/// <summary>
		/// Output-window category that WriteOutput writes to; SetupOutputWindow replaces it with
		/// each operation's description.
		/// </summary>
		private string _OutputCategory = Strings.ReverseEngineer1;

		/// <summary>
		/// Progress window created by RunModelProcess; it is handed to background tasks and read by
		/// WriteOutput, and it is set back to null when it closes.
		/// </summary>
		private FormShowProgressTextWPF _ProgressForm;

		/// <summary>
		/// Database info chosen for reverse engineering; RunModelProcess copies it into the model
		/// browser's current document and then clears it, so it is applied at most once.
		/// </summary>
		private DatabaseInfo _ReDBInfo;

		/// <summary>
		/// Tables that PerformReverseEngineer synchronizes; set just before RunModelProcess by
		/// ReverseEngineerDataModel and RefreshDataModelEntities.
		/// </summary>
		private TableInfoList _ReSelectedTables;

		/// <summary>
		/// Holds the worker thread of the latest RunModelProcess call, whatever operation it runs.
		/// </summary>
		private Thread _ReverseEngineerThread;

		private bool _ShowAliases;

		private bool _ShowDataTypes;

		private bool _ShowVerbs;

		private DataModelViewOptions _viewOptions = new DataModelViewOptions();

		private bool _ShowVirtual;

		private DataModelViewMode _ViewLevel;

		/// <summary>
		/// Document that reverse engineering targets; it may be the dialog's model rather than the
		/// document shown in this view.
		/// </summary>
		private DataModelDocumentBase DataModelDocumentBase;

		/// <summary>
		/// Operation that cancel requests go to; set when an output window is set up and by
		/// PerformReverseEngineer.
		/// </summary>
		private IDataModelOperation DataModelOperation;

		/// <summary>
		/// Snapshot of the full allowed entity-type list, taken the first time ManageViewOptions
		/// runs, so hidden types can be restored on a later run.
		/// </summary>
		private DataModelEntityType[] _entityTypesAllowed;

		/// <summary>
		/// Entity types this view displays; null means none is allowed by HasTableType.
		/// </summary>
		protected DataModelEntityType[] EntityTypesAllowed;

		/// <summary>
		/// Finds connected entities; it is built only when the flow document is replaced, and the
		/// Refresh methods below depend on it.
		/// </summary>
		protected DataModelTraverser<DataModelItemDataEntityTable> DataModelTraverser;

		/// <summary>
		/// All display-option setters follow one pattern: store the value only when it differs,
		/// then redraw unless the base flag _suppressRefresh is set.
		/// </summary>
		public DataModelViewOptions ViewOptions
		{
			// Recreates default options if a caller stored null, so readers never get null.
			get => _viewOptions ?? (_viewOptions = new DataModelViewOptions());
			set
			{
				// Reference inequality: assigning the same options object again does not redraw,
				// even if its contents changed.
				if (_viewOptions != value)
				{
					_viewOptions = value;
					if (!_suppressRefresh)
					{
						DiagramDocument.RefreshDiagram(false);
					}
				}
			}
		}

		public bool ShowVirtual
		{
			get => _ShowVirtual;
			set
			{
				if (_ShowVirtual != value)
				{
					_ShowVirtual = value;
					if (!_suppressRefresh)
					{
						DiagramDocument.RefreshDiagram(false);
					}
				}
			}
		}

		public bool IsDimDataModel { get; set; }

		/// <summary>
		/// The view level of this diagram.
		/// </summary>
		public DataModelViewMode ViewLevel
		{
			get => _ViewLevel;
			set
			{
				if (_ViewLevel != value)
				{
					_ViewLevel = value;
					if (!_suppressRefresh)
					{
						DiagramDocument.RefreshDiagram(false);
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether or not data types will be shown in the diagram.
		/// </summary>
		public bool ShowDataTypes
		{
			get => _ShowDataTypes;
			set
			{
				if (_ShowDataTypes != value)
				{
					_ShowDataTypes = value;
					if (!_suppressRefresh)
					{
						DiagramDocument.RefreshDiagram(false);
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether or not aliases will be shown in the diagram.
		/// </summary>
		public bool ShowAliases
		{
			get => _ShowAliases;
			set
			{
				if (_ShowAliases != value)
				{
					_ShowAliases = value;
					if (!_suppressRefresh)
					{
						DiagramDocument.RefreshDiagram(false);
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether or not verbs will be shown in the diagram.
		/// </summary>
		public bool ShowVerbs
		{
			get => _ShowVerbs;
			set
			{
				if (_ShowVerbs != value)
				{
					_ShowVerbs = value;
					if (!_suppressRefresh)
					{
						DiagramDocument.RefreshDiagram(false);
					}
				}
			}
		}

		/// <summary>
		/// Yields null when the base document is not a data-model diagram document; the many
		/// members that dereference it expect that it is.
		/// </summary>
		internal DiagramDocumentDataModelBase DataModelDiagramDocument => DiagramDocument as DiagramDocumentDataModelBase;

		public LinkMode LinkModeDefault { get; set; }

		/// <summary>
		/// The primary selection may be the link itself or a text label on it; for a label, the
		/// label's parent is used when that parent is a link.
		/// </summary>
		public DataModelLinkControl SelectedLink
		{
			get
			{
				object primary = base.Selection.Primary;
				IDiagramText diagramText = primary as IDiagramText;
				if (diagramText == null)
				{
					return primary as DataModelLinkControl;
				}
				return diagramText.DiagramObjectParent as DataModelLinkControl;
			}
		}

		public List<DataModelLinkControl> SelectedLinks
		{
			get
			{
				// With several objects selected, only the links among them are returned, so the
				// list can be empty.
				if (base.Selection.Count > 1)
				{
					return Enumerable.ToList(Enumerable.OfType<DataModelLinkControl>(Selection));
				}
				// With zero or one object selected, the list always has one element, which is null
				// when that object is not a link.
				return new List<DataModelLinkControl> { SelectedLink };
			}
		}

		/// <summary>
		/// Only actions built from the Concatenate template are excluded; RefreshDataModelEntities
		/// uses this to skip them.
		/// </summary>
		internal static bool IsSupportedAction(FlowDocumentItemAction action)
		{
			return action.TemplateType != FlowActionTemplateType.Concatenate;
		}

		/// <summary>
		/// Setting the mode always updates the cursor and the move/link permissions, even when the
		/// value is unchanged.
		/// </summary>
		public LinkMode LinkMode
		{
			get
			{
				return _LinkMode;
			}
			set
			{
				_LinkMode = value;
				ChangeCursor();
				RefreshLinkMode();
			}
		}

		/// <summary>
		/// Init calls the virtual AssignDocument, so a derived override runs before the derived
		/// constructor body.
		/// </summary>
		public DiagramViewDataModelBaseWpf()
		{
			Init();
		}

		/// <summary>
		/// The chained constructor has already hooked the replacement handler on a default
		/// document; the handler is unhooked there before the given document takes its place, so
		/// only one document raises it into this view.
		/// </summary>
		internal DiagramViewDataModelBaseWpf(DiagramDocumentDataModelBase document)
			: this()
		{
			((DiagramDocumentFlowModel)base.DiagramDocument).FlowDocumentReplaced -= DiagramViewDataModel2_FlowDocumentReplaced;
			base.DiagramDocument = document;
			document.DefaultView = this;
			document.FlowDocumentReplaced += DiagramViewDataModel2_FlowDocumentReplaced;
		}

		private void DiagramViewDataflow_FlowDocumentReplaced(object sender, EventArgs e)
		{
			FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
		}

		private void Init()
		{
			// The document must exist before the casts below; the double-click handler opens the
			// relationship editor for links.
			AssignDocument();
			((DiagramDocumentFlowModel)base.DiagramDocument).DefaultView = this;
			((DiagramDocumentFlowModel)base.DiagramDocument).FlowDocumentReplaced += DiagramViewDataModel2_FlowDocumentReplaced;
			base.ObjectDoubleClicked += DiagramViewDataModel_ObjectDoubleClicked;
			base.BackgroundSingleClicked += DiagramViewDataModel2_BackgroundSingleClicked;
			RefreshLinkMode();
		}

		internal void SetTableTypesAllowed(params DataModelEntityType[] entityTypes)
		{
			EntityTypesAllowed = entityTypes;
		}

		/// <summary>
		/// The list is copied and the field gets a new array, so an array a caller read earlier is
		/// left as it was.
		/// </summary>
		internal void RemoveTableTypeAllowed(DataModelEntityType dataModelEntityType)
		{
			if (EntityTypesAllowed == null)
			{
				EntityTypesAllowed = new DataModelEntityType[1] { dataModelEntityType };
				return;
			}
			if (!HasTableType(dataModelEntityType))
			{
				return;
			}
			List<DataModelEntityType> list = ToList();
			list.Remove(dataModelEntityType);
			EntityTypesAllowed = list.ToArray();
		}

		private List<DataModelEntityType> ToList()
		{
			return new List<DataModelEntityType>(EntityTypesAllowed);
		}

		/// <summary>
		/// Adding a type already present does nothing, so no duplicates arise; from null the result
		/// is a one-element array.
		/// </summary>
		internal void AddTableTypeAllowed(DataModelEntityType dataModelEntityType)
		{
			if (EntityTypesAllowed == null)
			{
				EntityTypesAllowed = new DataModelEntityType[1] { dataModelEntityType };
				return;
			}
			if (HasTableType(dataModelEntityType))
			{
				return;
			}
			List<DataModelEntityType> list = ToList();
			list.Add(dataModelEntityType);
			EntityTypesAllowed = list.ToArray();
		}

		/// <summary>
		/// Example: with allowed {Table, Fact}, Fact returns true and Bridge false; a null list
		/// always returns false.
		/// </summary>
		internal bool HasTableType(DataModelEntityType entityType)
		{
			return EntityTypesAllowed != null && Enumerable.Any(EntityTypesAllowed, (DataModelEntityType allowedTableType) => allowedTableType == entityType);
		}

		/// <summary>
		/// Delegates to the document, which does the actual redraw.
		/// </summary>
		public override void RefreshDiagram(bool needsLayoutRefresh = false)
		{
			DiagramDocument.RefreshDiagram(needsLayoutRefresh);
		}

		protected override void OnCreateDiagramDocument()
		{
			AssignDocument();
		}

		/// <summary>
		/// Every new document gets all six entity kinds allowed; this also undoes any hiding done
		/// through ManageViewOptions.
		/// </summary>
		protected virtual void AssignDocument()
		{
			base.DiagramDocument = new DiagramDocumentDataModelBase(base.DiagramViewComponent);
			EntityTypesAllowed = new DataModelEntityType[6]
			{
				DataModelEntityType.Table,
				DataModelEntityType.Snowflake,
				DataModelEntityType.StarDimension,
				DataModelEntityType.Fact,
				DataModelEntityType.Bridge,
				DataModelEntityType.MiniDimension
			};
		}

		/// <summary>
		/// Forwards undo-stack changes of the current flow document so listeners of this view can
		/// update their undo/redo state.
		/// </summary>
		private void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
		{
			RaiseUndoRedoUpdatedEvent();
		}

		protected override FlowDocumentItemAction CreateNewAction(IFlowActionTemplate actionTemplate)
		{
			return base.CreateNewAction(actionTemplate);
		}

		/// <summary>
		/// Nothing happens while the base _Suspend flag is set; errors are shown in a box rather
		/// than thrown out of the async handler.
		/// </summary>
		protected override async Task OnFlowLinkCreated(IDiagramLink goLink)
		{
			if (_Suspend)
			{
				return;
			}
			try
			{
				// Links where neither end has ports are entity-to-entity relationships; a link
				// touching a ported node is left to base dataflow handling.
				if (!(goLink.FromNode is IDiagramTreeNodeWithPorts) && !(goLink.ToNode is IDiagramTreeNodeWithPorts))
				{
					OnRelationshipLinkCreated(goLink);
				}
				else
				{
					await base.OnFlowLinkCreated(goLink);
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}

		protected override async Task DoDragDrop(EventArgs eventArgs)
		{
			DragEventArgs e = (DragEventArgs)(object)eventArgs;
			IDataObject data = e.Data;
			if (data == null)
			{
				return;
			}
			// The base handler runs first; afterwards a Hashtable payload, which carries dragged
			// entity nodes, is added to this view.
			await base.DoDragDrop(eventArgs);
			try
			{
				if (data.GetDataPresent(typeof(Hashtable)))
				{
					ProcessHashtableInfoDrop(e);
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}

		protected override void ProcessTableInfoDragDrop(DragEventArgs dragEventArgs)
		{
			IDataObject data = dragEventArgs.Data;
			if (data == null)
			{
				return;
			}
			try
			{
				// Only the named table-list data format is handled; other drops are ignored here.
				if (!data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
				{
					return;
				}
				// The drop point in view coordinates becomes the position for the synchronized
				// tables.
				System.Drawing.Point p = dragEventArgs.GetPosition(this).ToDrawingPoint();
				DatabaseTableInfoList tableList = (DatabaseTableInfoList)data.GetData("Selmerel.Core.DatabaseTableInfoList");
				// An empty table list is ignored.
				if (tableList.Count == 0)
				{
					return;
				}
				// Only the first dropped table is checked: if an entity with the same name and
				// schema already exists, the user must confirm a refresh, and a cancelled or
				// closed dialog aborts the drop.
				if (Enumerable.FirstOrDefault(DataModelDiagramDocument.FlowDocument.Actions, (FlowDocumentItemAction flowDocumentItemAction) => flowDocumentItemAction.ItemData is DataModelItemDataEntityTable dataModelItemDataEntityTable && dataModelItemDataEntityTable.Name == tableList[0].Name && dataModelItemDataEntityTable.TableInfo?.Schema == tableList[0].Schema) != null && !new RefreshEntityControlWPF(tableList).ShowDialog().GetValueOrDefault())
				{
					return;
				}
				// Only a full DataModelDocument can synchronize with the database; any other flow
				// document type ignores the drop.
				if (DataModelDiagramDocument.FlowDocument is DataModelDocument dataModelDocument)
				{
					dataModelDocument.SynchronizeWithDatabase(tableList, p.X, p.Y, null);
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(this, exception);
			}
		}

		protected void ProcessTableInfoDragDropBase(DragEventArgs e)
		{
			base.ProcessTableInfoDragDrop(e);
			// After the base import, the virtual model browser tree is refreshed when that
			// dockable window is open.
			if (IdeManager.Instance.GetDockableWindowInnerControl("VirtualModelBrowser") is VirtualModelBrowserControl virtualModelBrowserControl)
			{
				virtualModelBrowserControl.RefreshTree();
			}
		}

		/// <summary>
		/// Adds actions to the named view (not the main one) and returns true when at least one was
		/// new, which tells callers an undo transaction was made.
		/// </summary>
		private bool ProcessActionInfo(IEnumerable<FlowDocumentItemAction> actionInfos, System.Windows.Point pt)
		{
			// Each new node is staggered diagonally: from a start of (100,100) the nodes go to
			// (100,100), (130,130), (160,160).
			NodeBounds GetNextLocation()
			{
				NodeBounds result = new NodeBounds
				{
					X = (float)pt.X,
					Y = (float)pt.Y
				};
				pt.X += 30.0;
				pt.Y += 30.0;
				return result;
			}
			try
			{
				bool result2 = false;
				// The main view already contains every entity, so nothing is added there and false
				// is returned.
				if (base.Name == Strings.Main)
				{
					return false;
				}
				List<ActionViewInfo> list = new List<ActionViewInfo>();
				foreach (FlowDocumentItemAction actionInfo in actionInfos)
				{
					// Actions already in the view are skipped and use up no staggered position.
					if (!DataModelDiagramDocument.FlowDocument.Views[base.Name].Contains(actionInfo.Name))
					{
						list.Add(new ActionViewInfo
						{
							Name = actionInfo.Name,
							BoundsInfo = new NodeBoundsInfo
							{
								NormalBounds = GetNextLocation()
							},
							IsVisible = true,
							ActionId = actionInfo.ActionId,
							UniqueId = actionInfo.UniqueId
						});
						result2 = true;
					}
				}
				// Called even when the list is empty.
				DataModelDiagramDocument.FlowDocument.AddToView(list, base.Name);
				return result2;
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
				return false;
			}
		}

		/// <summary>
		/// Adds entities dragged as a Hashtable of entity nodes into this view, optionally with the
		/// entities connected to them.
		/// </summary>
		private void ProcessHashtableInfoDrop(DragEventArgs dragEventArgs)
		{
			IDataObject data = dragEventArgs.Data;
			if (data == null)
			{
				return;
			}
			Hashtable hashtable = (Hashtable)data.GetData(typeof(Hashtable));
			try
			{
				// A value that is not an EntityNode fails the cast; the error box below shows it.
				List<EntityNode> list = hashtable.Values.Cast<EntityNode>().ToList();
				List<FlowDocumentItemAction> list2 = new List<FlowDocumentItemAction>();
				foreach (EntityNode item in list)
				{
					// A single non-entity node cancels the whole drop; nothing is added.
					if (!(item.Action.ItemData is DataModelItemDataEntityTable))
					{
						return;
					}
					list2.Add(item.Action);
				}
				// Any of Alt, Ctrl or Shift enables adding connected entities; which relationships
				// are followed depends on the key below.
				bool includeConnected = dragEventArgs.AltKey() || dragEventArgs.ControlKey() || dragEventArgs.ShiftKey();
				FlowDocument flowDocument = base.FlowDocument;
				if (flowDocument is DataModelDocument dataModel && includeConnected)
				{
					FlowDocumentRelationshipList relationships = new FlowDocumentRelationshipList();
					// Alt follows only one-to-one relationships and wins over Shift; Shift follows
					// every other type; Ctrl alone leaves the relationship list empty.
					if (dragEventArgs.AltKey())
					{
						relationships = FlowDocumentRelationshipListExtensionMethods.ToList<FlowDocumentRelationshipList>(Enumerable.Where(dataModel.Relationships, (FlowDocumentItemRelationship r) => r.RelationshipType == RelationshipType.OneToOneRelationship));
					}
					else if (dragEventArgs.ShiftKey())
					{
						relationships = FlowDocumentRelationshipListExtensionMethods.ToList<FlowDocumentRelationshipList>(Enumerable.Where(dataModel.Relationships, (FlowDocumentItemRelationship r) => r.RelationshipType != RelationshipType.OneToOneRelationship));
					}
					// Connected entities are found per dropped entity and looked up by name in the
					// document's actions; an entity reached from two roots is added twice, but
					// ProcessActionInfo skips names already in the view.
					IEnumerable<DataModelTraverser<DataModelItemDataEntityTable>.ConnectedEntitiesWithAdditionalInfo> connectedEntities = Enumerable.SelectMany(Enumerable.OfType<DataModelItemDataEntityTable>(Enumerable.Select(list2, (FlowDocumentItemAction action) => action.ItemData)), (DataModelItemDataEntityTable entity) => DataModelTraverser<DataModelItemDataEntityTable>.GetConnectedEntities(entity, relationships));
					list2.AddRange(Enumerable.ToList(Enumerable.Select(connectedEntities, (DataModelTraverser<DataModelItemDataEntityTable>.ConnectedEntitiesWithAdditionalInfo entityInfo) => dataModel.Actions[entityInfo.EntityName])));
				}
				// When the view changed, the top two undo transactions are merged into one.
				if (ProcessActionInfo(list2, dragEventArgs.GetPosition(this)))
				{
					base.FlowDocument.UndoManager.MergeTopTransactions(2);
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		/// <summary>
		/// LinkMode.None keeps whatever cursor was set before.
		/// </summary>
		private void ChangeCursor()
		{
			switch (LinkMode)
			{
			case LinkMode.Reference:
				base.DefaultCursor = IconManager.GetCursor(Images.DataModelNonIdentifyingRelationship);
				break;
			case LinkMode.Containment:
				base.DefaultCursor = IconManager.GetCursor(Images.DataModelIdentifyingRelationship);
				break;
			}
		}

		/// <summary>
		/// Moving and linking are exclusive: None allows moving only, either relationship mode
		/// allows linking only.
		/// </summary>
		private void RefreshLinkMode()
		{
			base.AllowMove = LinkMode == LinkMode.None;
			base.AllowLink = !base.AllowMove;
		}

		/// <summary>
		/// Turns a link the user drew between two entities into a relationship in the document; the
		/// drawn link itself is never kept.
		/// </summary>
		protected virtual void OnRelationshipLinkCreated(IDiagramLink goLink)
		{
			void HandleException()
			{
				goLink.Unlink();
			}
			// Asks the user to resolve a foreign-key collision; a dialog closed without a result
			// counts as false.
			bool HandleCollision(ForeignKeyCollisionInfo collisionInfo)
			{
				FormRelationshipKeyConflictWPF formRelationshipKeyConflictWPF = new FormRelationshipKeyConflictWPF
				{
					ForeignKeyCollisionInfo = collisionInfo
				};
				formRelationshipKeyConflictWPF.Init();
				formRelationshipKeyConflictWPF.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				formRelationshipKeyConflictWPF.ShowDialog();
				return formRelationshipKeyConflictWPF.DialogResult.GetValueOrDefault();
			}
			if (_Suspend)
			{
				return;
			}
			try
			{
				// Both ends must resolve to flow nodes at the top level; any other object makes
				// the cast throw into the general catch.
				IFlowNode flowNode = (IFlowNode)goLink.FromNode.TopLevelObject;
				IFlowNode flowNode2 = (IFlowNode)goLink.ToNode.TopLevelObject;
				// The drawn link is removed at once, and again in finally, so no path leaves it in
				// the diagram.
				base.DiagramDocument.Remove(goLink);
				if (!((flowNode.Item.ItemData is DataModelItemDataEntityTable dataModelItemDataEntityTable)))
				{
					// Unlike the check for the other end, this one throws a TransactionException,
					// so it reaches the general catch and an error box rather than a plain
					// message.
					throw new System.Transactions.TransactionException(string.Format(Messages.CannotCreateRelationshipWithEntityTypeP0.Text, flowNode.Item.ItemData.GetType()));
				}
				if (!((flowNode2.Item.ItemData is DataModelItemDataEntityTable dataModelItemDataEntityTable2)))
				{
					throw new TransferException(string.Format(Messages.CannotCreateRelationshipWithEntityTypeP0.Text, flowNode2.Item.ItemData.GetType()), null);
				}
				// Entity-specific rules run before anything is changed; if they throw, the
				// document is left untouched.
				dataModelItemDataEntityTable.PerformRelationshipCreationChecksWith(dataModelItemDataEntityTable2);
				// Containment mode makes the source the parent of an identifying relationship;
				// reference mode makes a referenced relationship.
				RelationshipType relationshipType = ((LinkMode == LinkMode.Containment) ? RelationshipType.Parent : RelationshipType.Referenced);
				FlowDocumentItemRelationship relationship = new FlowDocumentItemRelationship
				{
					ParentActionName = flowNode.Item.Name,
					ChildActionName = flowNode2.Item.Name,
					RelationshipType = relationshipType
				};
				// The relationship, role changes on affected fields and observer notification are
				// all recorded in one named transaction.
				FlowDocumentTransaction flowDocumentTransaction = new FlowDocumentTransaction(Strings.ModifyRelationship);
				RelationshipSideEffectsHandler relationshipSideEffectsHandler = new RelationshipSideEffectsHandler(DataModelDiagramDocument.FlowDocument, flowDocumentTransaction);
				try
				{
					relationshipSideEffectsHandler.AddRelationship(relationship, HandleCollision);
					relationshipSideEffectsHandler.AssignRelevantRolesToSideAffectFields();
					relationshipSideEffectsHandler.NotifyObservers();
				}
				catch (OperationCanceledException)
				{
					// Cancelling, for example from the collision dialog, only unlinks and shows
					// nothing.
					HandleException();
				}
				catch (TransferException ex2)
				{
					HandleException();
					InfoBoxWPF.ShowMessage(ex2.Message);
				}
			}
			catch (TransferException ex3)
			{
				HandleException();
				InfoBoxWPF.ShowMessage(ex3.Message);
			}
			catch (Exception ex4)
			{
				HandleException();
				InfoBoxWPF.ShowError(this, ex4);
			}
			finally
			{
				// Runs after success too, so the document's relationship is the only trace of the
				// gesture.
				base.DiagramDocument.Remove(goLink);
			}
		}

		/// <summary>
		/// Maps each relationship element's parent and child names onto a field pair; the output
		/// keeps the input order.
		/// </summary>
		protected List<IDbRelationshipField> GetRelationshipFields(FlowdocumentRelationshipElementList elements)
		{
			List<IDbRelationshipField> fields = new List<IDbRelationshipField>();
			elements.ForEach(delegate (FlowDocumentRelationshipElement o)
			{
				fields.Add(new CPRelationshipField
				{
					ParentElementName = o.ParentElement,
					ChildElementName = o.ChildElement
				});
			});
			return fields;
		}

		/// <summary>
		/// The editor works on the given relationship and exposes its result as Modified; only a
		/// confirmed dialog writes that result back into the document.
		/// </summary>
		protected virtual void OpenRelationshipEditor(FlowDocumentItemRelationship relationship)
		{
			DataModelDocument dataModelDocument = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			FormRelationshipFieldEditorWPF formRelationshipFieldEditorWPF = new FormRelationshipFieldEditorWPF(dataModelDocument, relationship)
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			if (!formRelationshipFieldEditorWPF.ShowDialog().Value)
			{
				return;
			}
			dataModelDocument.AddRelationship(formRelationshipFieldEditorWPF.Modified, null);
		}

		/// <summary>
		/// Left empty on purpose so the base load behaviour does not run for this view.
		/// </summary>
		protected override void OnLoad(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Layout touches the UI, so calls from other threads are marshalled to the dispatcher
		/// synchronously.
		/// </summary>
		public override void AutoLayout()
		{
			if (InvokeRequired)
			{
				Dispatcher.Invoke(PerformAutoLayout);
			}
			else
			{
				PerformAutoLayout();
			}
		}

		/// <summary>
		/// Order matters: nodes are laid out first, bounds listeners are told of the new positions,
		/// and then the view zooms to fit the result.
		/// </summary>
		private void PerformAutoLayout()
		{
			LayoutDiagram();
			RaiseBoundsChangedForAllNodes();
			ZoomToFit();
		}

		private void LayoutDiagram()
		{
			base.DiagramViewComponent.AutoLayout(false);
		}

		/// <summary>
		/// Lays out and stores node bounds without zooming, for callers that persist the layout.
		/// </summary>
		internal void LayoutAndStore()
		{
			LayoutDiagram();
			StoreBoundsForAllNodes();
		}

		/// <summary>
		/// Relationships map to the link control drawn for them; every other item is resolved by
		/// the base class.
		/// </summary>
		protected override object GetDiagramNode(FlowDocumentItemBase item)
		{
			if (!(item is FlowDocumentItemRelationship flowDocumentItemRelationship))
			{
				return base.GetDiagramNode(item);
			}
			return ((DiagramDocumentDataModelBase)base.DiagramDocument).FindRelationshipLink(flowDocumentItemRelationship);
		}

		/// <summary>
		/// These empty virtual members are hooks that derived views override; here they do nothing.
		/// </summary>
		internal virtual void DeleteRelationship()
		{
		}

		internal virtual void DeleteRelationshipWithForeignKeys()
		{
		}

		/// <summary>
		/// With no link selected, null is passed on to the overridable editor.
		/// </summary>
		internal void EditRelationship()
		{
			EditRelationship(SelectedLink?.RelationshipConnector);
		}

		internal virtual void EditRelationshipType(RelationshipType relationshipType)
		{
		}

		internal virtual void ChangeRelationshipMandatoryValue()
		{
		}

		internal virtual void ChangeRelationshipVirtualValue()
		{
		}

		protected virtual void EditRelationship(FlowDocumentItemRelationship relationship)
		{
		}

		internal virtual void CreateMiniDimension()
		{
		}

		internal virtual void CreateMiniDimensionWithOutrigger()
		{
		}

		/// <summary>
		/// Each new flow document needs its undo events hooked and a traverser built over it; the
		/// cast requires that the document implements IDataModel.
		/// </summary>
		private void DiagramViewDataModel2_FlowDocumentReplaced(object sender, EventArgs e)
		{
			FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
			// Replaces the traverser that the Refresh methods use, so they always walk the current
			// document.
			DataModelTraverser = new DataModelTraverser<DataModelItemDataEntityTable>((IDataModel)DiagramDocument.FlowDocument);
		}

		/// <summary>
		/// Only double-clicks on links open an editor; errors are shown rather than thrown.
		/// </summary>
		private void DiagramViewDataModel_ObjectDoubleClicked(object sender, DiagramObjectEventArgs evt)
		{
			try
			{
				if (!(evt.DiagramObject.TopLevelObject is DataModelLinkControl dataModelLinkControl))
				{
					return;
				}
				EditRelationship(dataModelLinkControl.RelationshipConnector);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		protected override void OnKeyDown(KeyEventArgs evt)
		{
			switch (evt.Key)
			{
			case Key.Delete:
				// Delete is handled here only when the primary selection is a tree node; the
				// selection is cleared afterwards, and other Delete presses go to the base.
				if (base.Selection?.Primary is IFlowTreeNode)
				{
					HandleDelete();
					base.Selection.Clear();
					return;
				}
				break;
			// Escape is always consumed, even when no link mode is active.
			case Key.Escape:
				DisableLinkMode();
				return;
			}
			// F2 renames only a tree node; everything else falls through to the base handler.
			if (evt.Key == Key.F2 && base.Selection?.Primary is IFlowTreeNode flowTreeNode)
			{
				HandleRename(flowTreeNode);
				return;
			}
			base.OnKeyDown(evt);
		}

		private void DiagramViewDataModel2_BackgroundSingleClicked(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Only the two relationship modes are switched off; the setter then restores move mode.
		/// </summary>
		private void DisableLinkMode()
		{
			LinkMode linkMode = LinkMode;
			if (linkMode == LinkMode.Reference || linkMode == LinkMode.Containment)
			{
				LinkMode = LinkMode.None;
			}
		}

		private void HandleRename(IFlowTreeNode node)
		{
			// Date-time dimension elements are never renamed, nor is any element whose item data
			// refuses the path; a node with no item data can still be renamed.
			if (node.IsItemDataDataModel() && node.GetItemData() != null && node.GetItemData() is IDateTimeDimension)
			{
				return;
			}
			if (node.GetItemData() != null && !node.GetItemData().CanRenameElement(node.ObjectPath))
			{
				return;
			}
			node.Rename(this);
		}

		/// <summary>
		/// Collects the paths of every removable selected element and removes them in one call, so
		/// a multi-delete is one operation.
		/// </summary>
		private void HandleDelete()
		{
			List<string> paths = new List<string>();
			foreach (IDiagramObject item in base.Selection)
			{
				// Non-tree objects, nodes without item data, date-time dimensions and elements
				// that refuse removal are skipped without notice.
				if (item is IFlowTreeNode flowTreeNode && flowTreeNode.GetItemData() != null && !(flowTreeNode.GetItemData() is IDateTimeDimension) && flowTreeNode.GetItemData().CanAddRemoveElement(flowTreeNode.ObjectPath))
				{
					paths.Add(flowTreeNode.ObjectPath);
				}
			}
			// If nothing qualifies, the document is not touched.
			if (paths.Count > 0)
			{
				FlowDocument.RemoveElements(paths.ToArray());
			}
		}

		/// <summary>
		/// Lets the user pick a database and tables, then reverse engineers them into the model
		/// while a modeless progress window is shown.
		/// </summary>
		public void ReverseEngineerDataModel(bool selectAllByDefault)
		{
			_OutputWindow = IdeManager.Instance.OutputWindow;
			FormReverseEngineeringWpf formReverseEngineeringWpf = new FormReverseEngineeringWpf(DataModelDiagramDocument.FlowDocument)
			{
				SelectedByDefault = selectAllByDefault
			};
			bool? dialogResult = formReverseEngineeringWpf.ShowDialog();
			// Only an explicit false cancels; a null result goes on.
			if (dialogResult == false)
			{
				return;
			}
			// An empty selection stops here; a null selection list does not equal zero and goes
			// on.
			if (formReverseEngineeringWpf.SelectedTables?.Count == 0)
			{
				return;
			}
			// These three fields are the inputs PerformReverseEngineer reads on the worker path.
			_ReDBInfo = formReverseEngineeringWpf.DbInfo;
			DataModelDocumentBase = formReverseEngineeringWpf.Model;
			_ReSelectedTables = formReverseEngineeringWpf.SelectedTables;
			// True picks the modeless progress window and freezes the view until it closes.
			RunModelProcess(PerformReverseEngineer, true);
		}

		/// <summary>
		/// Lets the user resolve primary-key conflicts and then writes the chosen keys into the
		/// model.
		/// </summary>
		public void PrimaryKeyConflictResolution()
		{
			FormPrimaryKeyConflictResolutionWPF formPrimaryKeyConflictResolutionWPF = new FormPrimaryKeyConflictResolutionWPF(DataModelDiagramDocument.FlowDocument);
			formPrimaryKeyConflictResolutionWPF.ShowDialog();
			bool? dialogResult = formPrimaryKeyConflictResolutionWPF.DialogResult;
			if (dialogResult == false)
			{
				return;
			}
			// The dialog's model replaces the current document before keys are applied, so the
			// operation below acts on it.
			DataModelDiagramDocument.FlowDocument = formPrimaryKeyConflictResolutionWPF.DataModel;
			DataModelProfilerContextBase primaryKeyModifiedContext = formPrimaryKeyConflictResolutionWPF.GetPrimaryKeyModifiedContext();
			DataModelProfilerOperation dataModelProfilerOperation = new DataModelProfilerOperation((DataModelDocument)DataModelDiagramDocument.FlowDocument, primaryKeyModifiedContext);
			// Keys are reset and reapplied only for entities the user changed and did not mark to
			// skip; with none, nothing is touched.
			IEnumerable<ProfileEntity> enumerable = Enumerable.Where(primaryKeyModifiedContext.ProfileEntities, (ProfileEntity x) => x.IsProfileEntityModified && !x.SkipPrimaryKeySelection);
			if (Enumerable.Any(enumerable))
			{
				dataModelProfilerOperation.ResetPrimaryKeys(enumerable);
				dataModelProfilerOperation.ApplyPrimaryKeys(enumerable);
			}
		}

		/// <summary>
		/// Opens the relationship manager on the relationships in scope and syncs the user's
		/// changes back in one transaction.
		/// </summary>
		public void ManageAllEntities()
		{
			DataModelDocument dataModelDocument = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			// Starts from all relationships with ghost ones filtered out.
			FlowDocumentRelationshipList flowDocumentRelationshipList = dataModelDocument.Relationships.GetGhostFilteredRelationships();
			// In a subject area other than the default, the list shrinks to the relationships of
			// this named view.
			if (!DataModelDiagramDocument.IsDefaultSubjectArea() && dataModelDocument.Views[Name] is DataModelFlowDiagramInfo dataModelFlowDiagramInfo)
			{
				flowDocumentRelationshipList = dataModelFlowDiagramInfo.GetRelationships(flowDocumentRelationshipList);
			}
			// Example: a subject area whose entities share no relationship gives zero, and only a
			// message is shown.
			if (flowDocumentRelationshipList.Count == 0)
			{
				InfoBoxWPF.Show(Messages.NoRelationshipsFound.Text);
				return;
			}
			FormDataModelRelationshipManagerWpf formDataModelRelationshipManagerWpf = new FormDataModelRelationshipManagerWpf(dataModelDocument, flowDocumentRelationshipList)
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};
			// A cancelled dialog, or one confirmed with no changes, leaves the document untouched.
			if (!formDataModelRelationshipManagerWpf.ShowDialog().GetValueOrDefault() || !formDataModelRelationshipManagerWpf.RelationshipsModified)
			{
				return;
			}
			// The original list, the edited list and the key collisions the dialog found are
			// reconciled under a single named transaction.
			FlowDocumentTransaction flowDocumentTransaction = new FlowDocumentTransaction(Strings.ModifiedOneOrMoreRelationships);
			DataModelModifier dataModelModifier = new DataModelModifier(dataModelDocument, flowDocumentTransaction);
			dataModelModifier.SyncRelationships(flowDocumentRelationshipList, formDataModelRelationshipManagerWpf.ModifiedRelationshipList, formDataModelRelationshipManagerWpf.FkCollisions);
			dataModelModifier.NotifyObservers();
		}

		/// <summary>
		/// Applies the view-options dialog and hides the entity types it lists.
		/// </summary>
		public void ManageViewOptions()
		{
			FormDataModelViewOptionsWpf formDataModelViewOptionsWpf = new FormDataModelViewOptionsWpf(this);
			bool? dialogResult = formDataModelViewOptionsWpf.ShowDialog();
			if (dialogResult == false)
			{
				return;
			}
			// The first run snapshots the full list; later runs always start from it, so a type
			// hidden before reappears once it is unhidden.
			if (_entityTypesAllowed == null)
			{
				_entityTypesAllowed = EntityTypesAllowed;
			}
			// Example: snapshot {Table, Fact, Bridge}, hidden {Fact} gives {Table, Bridge}; a
			// later run with nothing hidden gives all three back.
			EntityTypesAllowed = _entityTypesAllowed;
			ViewOptions = formDataModelViewOptionsWpf.Modified;
			// Except also drops duplicates from the result.
			EntityTypesAllowed = Enumerable.ToArray(Enumerable.Except(EntityTypesAllowed, formDataModelViewOptionsWpf.HiddenEntityTypes));
			RefreshDiagram();
		}

		/// <summary>
		/// Adds entities chosen in a dialog to this view, staggered from (50,50).
		/// </summary>
		public void AddEntityToViewControl()
		{
			FormAddEntityToViewWPF formAddEntityToViewWPF = new FormAddEntityToViewWPF(this);
			bool? dialogResult = formAddEntityToViewWPF.ShowDialog();
			// The chosen list is read before the result is checked; a cancel or an empty choice
			// adds nothing.
			List<FlowDocumentItemAction> list = formAddEntityToViewWPF.Modified.ToList();
			if (!dialogResult.GetValueOrDefault() || list.Count == 0)
			{
				return;
			}
			// When the view changed, the top two undo transactions are merged into one.
			if (ProcessActionInfo(list, new System.Windows.Point(50.0, 50.0)))
			{
				base.FlowDocument.UndoManager.MergeTopTransactions(2);
			}
			DiagramDocument.RefreshDiagram(false);
		}

		/// <summary>
		/// The Add methods share one pattern: start the builder with rethrow on, roll it back on
		/// argument or invalid-operation errors and rethrow them; other exception types are not
		/// rolled back here.
		/// </summary>
		public void AddPointInTimeEntity(string selectedActionName)
		{
			PointInTimeBuilder pointInTimeBuilder = new PointInTimeBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, selectedActionName, Strings.AddPointInTimeEntity);
			try
			{
				SetupOutputWindowAndStart(pointInTimeBuilder, null, true);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				// By this point the start helper has cancelled the current operation and closed
				// out the progress window.
				pointInTimeBuilder.Rollback();
				throw;
			}
		}

		public void AddStatusTrackingSatellite(string selectedActionName)
		{
			StatusSatelliteBuilder statusSatelliteBuilder = new StatusSatelliteBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, selectedActionName);
			try
			{
				SetupOutputWindowAndStart(statusSatelliteBuilder, null, true);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				statusSatelliteBuilder.Rollback();
				throw;
			}
		}

		/// <summary>
		/// The link action's item data is passed as an entity table, or null if it is of another
		/// type.
		/// </summary>
		public void AddEffectiveSatellite(FlowDocumentItemAction linkAction, IEnumerable<DbLayoutField> driverKeys)
		{
			EffectivitySatelliteBuilder effectivitySatelliteBuilder = new EffectivitySatelliteBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, linkAction.ItemData as DataModelItemDataEntityTable, driverKeys);
			try
			{
				SetupOutputWindowAndStart(effectivitySatelliteBuilder, null, true);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				effectivitySatelliteBuilder.Rollback();
				throw;
			}
		}

		/// <summary>
		/// Every action must carry entity-table item data, or the cast throws before the builder is
		/// made.
		/// </summary>
		public void AddDataVaultBridgeEntity(IEnumerable<FlowDocumentItemAction> actions)
		{
			BridgeBuilder bridgeBuilder = new BridgeBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, actions.Select((FlowDocumentItemAction action) => action.ItemData).Cast<DataModelItemDataEntityTable>().ToList(), Strings.AddDataVaultBridgeEntity);
			try
			{
				SetupOutputWindowAndStart(bridgeBuilder, null, true);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				bridgeBuilder.Rollback();
				throw;
			}
		}

		/// <summary>
		/// Rebuilds a point-in-time entity from the hub it hangs off, or from a link when no hub is
		/// connected; with neither, nothing happens.
		/// </summary>
		public void RefreshPointInTimeEntity(FlowDocumentItemAction pit)
		{
			DataModelDocument dataModelDocument = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			if (!(pit.ItemData is DataModelItemDataEntityTable dataModelItemDataEntityTable))
			{
				return;
			}
			// A hub is preferred: the link is searched only when no hub is connected.
			DataModelItemDataEntityTable dataModelItemDataEntityTable2 = DataModelTraverser.GetConnectedEntities(dataModelItemDataEntityTable, DataModelEntityType.DvHub).FirstOrDefault() ?? DataModelTraverser.GetConnectedEntities(dataModelItemDataEntityTable, DataModelEntityType.DvLink).FirstOrDefault();
			if (dataModelItemDataEntityTable2 == null)
			{
				return;
			}
			// The existing entity's name is passed so the builder refreshes it instead of creating
			// a new one.
			PointInTimeBuilder pointInTimeBuilder = new PointInTimeBuilder(dataModelDocument, dataModelItemDataEntityTable2.Name, Strings.RefreshPointInTime, pit.Name);
			try
			{
				pointInTimeBuilder.Refresh();
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				pointInTimeBuilder.Rollback();
				throw;
			}
		}

		public void RefreshStatusTrackingSatellite(FlowDocumentItemAction statusSat)
		{
			DataModelDocument dataModelDocument = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			if (!(statusSat.ItemData is DataModelItemDataEntityTable dataModelItemDataEntityTable))
			{
				return;
			}
			DataModelItemDataEntityTable dataModelItemDataEntityTable2 = DataModelTraverser.GetConnectedEntities(dataModelItemDataEntityTable, DataModelEntityType.DvHub).FirstOrDefault() ?? DataModelTraverser.GetConnectedEntities(dataModelItemDataEntityTable, DataModelEntityType.DvLink).FirstOrDefault();
			if (dataModelItemDataEntityTable2 == null)
			{
				return;
			}
			StatusSatelliteBuilder statusSatelliteBuilder = new StatusSatelliteBuilder(dataModelDocument, dataModelItemDataEntityTable2.Name, statusSat.Name);
			try
			{
				statusSatelliteBuilder.Refresh();
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				statusSatelliteBuilder.Rollback();
				throw;
			}
		}

		/// <summary>
		/// Rebuilds a bridge from all hubs connected to it; a bridge with no hubs is left as it is.
		/// </summary>
		public void RefreshDvBridgeEntity(DataModelItemDataEntityTable bridge)
		{
			DataModelDocument dataModelDocument = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			// All connected hubs are passed, not just the first.
			List<DataModelItemDataEntityTable> list = DataModelTraverser.GetConnectedEntities(bridge, DataModelEntityType.DvHub).ToList();
			if (list.Count == 0)
			{
				return;
			}
			BridgeBuilder bridgeBuilder = new BridgeBuilder(dataModelDocument, list, Strings.RefreshDataVaultBridgeEntity, bridge.Name);
			try
			{
				bridgeBuilder.Refresh();
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
			{
				bridgeBuilder.Rollback();
				throw;
			}
		}

		/// <summary>
		/// Reverse engineers the given actions again against the document's own database, or every
		/// supported action when null is passed.
		/// </summary>
		public void RefreshDataModelEntities(FlowDocumentItemAction[] flowDocumentItemActions)
		{
			// Assumes the action holds an entity table; any other item data makes the cast throw.
			TableInfo ExtractTableInfo(FlowDocumentItemAction flowDocumentItemAction)
			{
				return ((DataModelItemDataEntityTable)flowDocumentItemAction.ItemData).TableInfo;
			}
			_OutputWindow = IdeManager.Instance.OutputWindow;
			DataModelDocument document = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			// Selected actions still pass through IsSupportedAction, so Concatenate actions are
			// never refreshed.
			TableInfoList GetSelectedTables(FlowDocumentItemAction[] selectedActions)
			{
				TableInfoList result = new TableInfoList();
				if (selectedActions != null)
				{
					result.AddRange(Enumerable.Where(document.Actions, (FlowDocumentItemAction action) => selectedActions.Contains(action) && IsSupportedAction(action)).Select(ExtractTableInfo));
				}
				else
				{
					result.AddRange(Enumerable.Where(document.Actions, IsSupportedAction).Select(ExtractTableInfo));
				}
				return result;
			}
			// The document's own DbInfo is reused, so no connection dialog appears.
			_ReDBInfo = document.DbInfo;
			DataModelDocumentBase = document;
			_ReSelectedTables = GetSelectedTables(flowDocumentItemActions);
			// Without the flag, the progress window is modal and this call waits until it closes.
			RunModelProcess(PerformReverseEngineer);
		}

		/// <summary>
		/// Runs the file import on the model-process path; its errors are shown rather than thrown.
		/// </summary>
		public void ImportErwinModel(string filePath)
		{
			RunModelProcess(delegate
			{
				ErwinImporter action = new ErwinImporter(DataModelDiagramDocument.FlowDocument, filePath);
				SetupOutputWindowAndStartSafe(action);
			});
		}

		/// <summary>
		/// The task receives whatever progress window is current, which may be null.
		/// </summary>
		public void ForwardEngineer(ForwardEngineerContext context)
		{
			ForwardEngineeringBackgroundTask forwardEngineeringBackgroundTask = new ForwardEngineeringBackgroundTask(context)
			{
				ProgressForm = _ProgressForm
			};
			forwardEngineeringBackgroundTask.StartTask();
		}

		/// <summary>
		/// Only the first date dimension in the model is filled; a model without one does nothing.
		/// </summary>
		public async Task FillDateDimension(DataModelDocument datamodel)
		{
			DataModelItemDataDateDimension dateDimensionEntity = Enumerable.FirstOrDefault(Enumerable.Select(datamodel.Entities, (FlowDocumentItemAction e) => e.ItemData as DataModelItemDataDateDimension), (DataModelItemDataDateDimension e) => e != null);
			if (dateDimensionEntity != null)
			{
				// The action is matched by reference to the entity's item data.
				FlowDocumentItemAction dateDimensionAction = Enumerable.FirstOrDefault(datamodel.Actions.Values, (FlowDocumentItemAction action) => action.ItemData == dateDimensionEntity);
				if (dateDimensionAction != null)
				{
					await PopulateDateDimensionAsync(datamodel, dateDimensionAction);
				}
			}
		}

		private async Task PopulateDateDimensionAsync(DataModelDocument dataModelDocument, FlowDocumentItemAction selectedAction)
		{
			try
			{
				// Needs a database connection on the model and an abstract date-dimension item;
				// otherwise nothing is done.
				if (dataModelDocument?.DbInfo != null && selectedAction.ItemData is AbstractDataModelItemDataDateDimension dimension)
				{
					IdeManager.Instance.OutputWindow?.Add(Strings.DataModel, Messages.DateDimCreationHasStartedInBackground.Text, TraceSeverity.Info);
					(DataflowDocument dataflow, string filePath) tuple = await new DateDimensionLoadDataflowBuilder(dimension).BuildAsync();
					DataflowDocument item = tuple.dataflow;
					string filePath = tuple.filePath;
					// The generated script goes into the cluster staging directory under its own
					// file name, e.g. a build file named x.sql ends up as staging/x.sql.
					string stagingFilePath = System.IO.Path.Combine(base.Server.ClusterSettings.StagingDirectory.UncPath, FilePath.GetFileName(filePath));
					// The upload must finish before the transfer starts, since the dataflow runs
					// that script.
					await base.ServerAsync.UploadFileOnCluster(new FileUploadSettings(filePath, FileType.EmbeddedScript, stagingFilePath, false));
					await TransferStarter.StartAsync(item, item.Name, null, null);
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}

		/// <summary>
		/// Starts server-side primary-key detection and returns the id the task manager gives; the
		/// result is applied to this view's current document.
		/// </summary>
		public long IdentifyPrimaryKeys(DataModelProfilerPrimaryKeysContext context)
		{
			BackgroundTask backgroundTask = new BackgroundTask("DataModelPrimaryKeyDetector", Strings.IdentifyPrimaryKeys, context);
			backgroundTask.Completed += PrimaryKeyTaskCompleted;
			return JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		public long IdentifyForeignKeys(DataModelProfilerForeignKeysContext context)
		{
			BackgroundTask backgroundTask = new BackgroundTask("DataModelForeignKeyDetector", Strings.IdentifyForeignKeys, context);
			backgroundTask.Completed += ForrignKeyTaskCompleted;
			return JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		/// <summary>
		/// The result XML becomes a profiler operation that is bound to the current document before
		/// its keys are applied.
		/// </summary>
		private void PrimaryKeyTaskCompleted(object sender, BackgroundTaskEventArgs args)
		{
			if (args.Task?.ResultXml != null)
			{
				DataModelProfilerOperation dataModelProfilerOperation = XmlConverter.XmlToClassObject<DataModelProfilerOperation>(args.Task.ResultXml);
				dataModelProfilerOperation.SetDataModel((DataModelDocument)DataModelDiagramDocument.FlowDocument);
				dataModelProfilerOperation.ApplyPrimaryKeys();
			}
		}

		/// <summary>
		/// Runs primary-key detection in detection-only mode and delivers the candidates to
		/// resultCallback instead of applying them.
		/// </summary>
		public long GetCandidatePrimaryKeys(DataModelProfilerPrimaryKeysContext context, Action<Dictionary<string, string[][]>> resultCallback)
		{
			// A fresh GUID ties the result back to this callback; the context carries it to the
			// server and back.
			string callbackId = Guid.NewGuid().ToString();
			context.CallbackId = callbackId;
			_pendingPrimaryKeyCallbacks[callbackId] = resultCallback;
			context.DetectionOnlyMode = true;
			BackgroundTask backgroundTask = new BackgroundTask("DataModelPrimaryKeyDetector", Strings.IdentifyPrimaryKeys, context);
			backgroundTask.Completed += CandidatePrimaryKeyTaskCompleted;
			return JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		/// <summary>
		/// Turns the returned context into a map from entity name to candidate field lists and
		/// hands it to the matching callback.
		/// </summary>
		private void CandidatePrimaryKeyTaskCompleted(object sender, BackgroundTaskEventArgs args)
		{
			if (args.Task?.ResultXml == null)
			{
				return;
			}
			try
			{
				DataModelProfilerPrimaryKeysContext dataModelProfilerPrimaryKeysContext = XmlConverter.XmlToClassObject<DataModelProfilerPrimaryKeysContext>(args.Task.ResultXml);
				Dictionary<string, string[][]> dictionary = new Dictionary<string, string[][]>();
				// Entities without candidates are left out of the map.
				if (dataModelProfilerPrimaryKeysContext.SimplifiedEntities != null && dataModelProfilerPrimaryKeysContext.SimplifiedEntities.Length != 0)
				{
					PrimaryKeyDetector.SimplifiedEntityKeys[] simplifiedEntities = dataModelProfilerPrimaryKeysContext.SimplifiedEntities;
					foreach (PrimaryKeyDetector.SimplifiedEntityKeys simplifiedEntityKeys in simplifiedEntities)
					{
						if (simplifiedEntityKeys.CandidateKeys != null && simplifiedEntityKeys.CandidateKeys.Length != 0)
						{
							// Example: candidates {Id} and {Code, Region} for Customer give
							// ["Customer"] = [["Id"], ["Code","Region"]].
							dictionary[simplifiedEntityKeys.EntityName] = Enumerable.ToArray(Enumerable.Select(simplifiedEntityKeys.CandidateKeys, (PrimaryKeyDetector.SimplifiedCandidateKey key) => key.Fields));
						}
					}
				}
				// The callback is run before it is removed, so a callback that throws stays
				// pending.
				if (!string.IsNullOrEmpty(dataModelProfilerPrimaryKeysContext.CallbackId) && _pendingPrimaryKeyCallbacks.TryGetValue(dataModelProfilerPrimaryKeysContext.CallbackId, out var value))
				{
					value(dictionary);
					_pendingPrimaryKeyCallbacks.Remove(dataModelProfilerPrimaryKeysContext.CallbackId);
				}
				else if (_pendingPrimaryKeyCallbacks.Count == 1)
				{
					// Without a usable id, the result goes to the only pending callback; with two
					// or more pending, none is called and all stay.
					Enumerable.First(_pendingPrimaryKeyCallbacks.Values)(dictionary);
					_pendingPrimaryKeyCallbacks.Clear();
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError("Error processing primary key candidates: " + ex.Message);
			}
		}

		/// <summary>
		/// Foreign-key counterpart of PrimaryKeyTaskCompleted: the result XML becomes an operation
		/// that adds the detected keys to the current document.
		/// </summary>
		private void ForrignKeyTaskCompleted(object sender, BackgroundTaskEventArgs args)
		{
			if (args.Task?.ResultXml != null)
			{
				DataModelProfilerOperation dataModelProfilerOperation = XmlConverter.XmlToClassObject<DataModelProfilerOperation>(args.Task.ResultXml);
				dataModelProfilerOperation.SetDataModel((DataModelDocument)DataModelDiagramDocument.FlowDocument);
				dataModelProfilerOperation.ApplyForeignKeys();
			}
		}

		/// <summary>
		/// AutoLayout runs after RunModelProcess returns; in this modal mode that is after the
		/// progress window closes.
		/// </summary>
		public void BuildStagingModel(DataModelStagingModelBuilderOptions options, IProjectController projectController)
		{
			RunModelProcess(delegate
			{
				DataModelStagingModelBuilder action = new DataModelStagingModelBuilder(options, projectController);
				SetupOutputWindowAndStart(action);
			});
			AutoLayout();
		}

		public void BuildDataVaultModel(DataVaultModelBuilderOptions options)
		{
			DataModelDocument document = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
			RunModelProcess(delegate
			{
				DataVaultModelBuilder2 action = new DataVaultModelBuilder2(document, options);
				SetupOutputWindowAndStart(action);
			});
			((ISupportsSave)((object)IdeManager.Instance.SelectedDocument)).Save();
			// The selected IDE document is saved before layout; it must support saving or the cast
			// throws.
			AutoLayout();
		}

		public void ImportFileSource(DataModelImportFileOptionsBase options)
		{
			RunModelProcess(delegate
			{
				FileSourceImporterBackgroundTask action = DataModelImportFilesBuilderFactory.CreateBuilder(options, _ProgressForm);
				SetupOutputWindowAndStart(action);
			});
			AutoLayout();
		}

		/// <summary>
		/// The save below happens after the modal progress window closes.
		/// </summary>
		public void BuildDimensionalModel(DimensionalModelBuilderOptions options)
		{
			RunModelProcess(delegate
			{
				PerformBuildDimensionalModel(options);
			});
			((ISupportsSave)((object)IdeManager.Instance.SelectedDocument)).Save();
		}

		private void PerformBuildDimensionalModel(DimensionalModelBuilderOptions options)
		{
			DimensionalModelBuilder dimensionalModelBuilder = new DimensionalModelBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, options);
			SetupOutputWindowAndStartSafe(dimensionalModelBuilder);
		}

		public void CreateDataflows(DatabaseInfo sourceDatabaseInfo, DatabaseInfo destinationDatabaseInfo)
		{
			RunModelProcess(delegate
			{
				PerformCreateDataflows(sourceDatabaseInfo, destinationDatabaseInfo);
			});
		}

		private void PerformCreateDataflows(DatabaseInfo sourceDatabaseInfo, DatabaseInfo destinationDatabaseInfo)
		{
			CreateDataflows action = new CreateDataflows((DataModelDocument)DataModelDiagramDocument.FlowDocument, sourceDatabaseInfo, destinationDatabaseInfo);
			SetupOutputWindowAndStartSafe(action);
		}

		public void BuildMultivaluedAttributeBridge(string selectedEntityName, string unSelectedEntityName, string selectedActionName)
		{
			RunModelProcess(delegate
			{
				PerformBuildMultivaluedAttributeBridge(selectedEntityName, unSelectedEntityName, selectedActionName);
			});
		}

		private void PerformBuildMultivaluedAttributeBridge(string selectedEntityName, string unSelectedEntityName, string selectedActionName)
		{
			MultivaluedAttributeBridgeBuilder multivaluedAttributeBridgeBuilder = new MultivaluedAttributeBridgeBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, selectedEntityName, unSelectedEntityName, selectedActionName);
			SetupOutputWindowAndStartSafe(multivaluedAttributeBridgeBuilder);
		}

		public void BuildMultivaluedDimensionBridge(string selectedEntity, string nonSelectedEntity, string selectedActionName)
		{
			RunModelProcess(delegate
			{
				PerformBuildMultivaluedDimensionBridge(selectedEntity, nonSelectedEntity, selectedActionName);
			});
		}

		private void PerformBuildMultivaluedDimensionBridge(string selectedEntity, string nonSelectedEntity, string selectedActionName)
		{
			MultivaluedDimensionBridgeBuilder multivaluedDimensionBridgeBuilder = new MultivaluedDimensionBridgeBuilder((DataModelDocument)DataModelDiagramDocument.FlowDocument, selectedEntity, nonSelectedEntity, selectedActionName);
			SetupOutputWindowAndStartSafe(multivaluedDimensionBridgeBuilder);
		}

		/// <summary>
		/// Same start path, but every error is shown in a box and nothing is rethrown.
		/// </summary>
		private void SetupOutputWindowAndStartSafe(IDataModelOperation operation, EventHandler<ProgressEventArgs> progressDelegate = null)
		{
			try
			{
				SetupOutputWindowAndStart(operation, progressDelegate);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Starts a model operation; other kinds get the output window and progress wiring first,
		/// and background tasks start directly.
		/// </summary>
		private void SetupOutputWindowAndStart(IDataModelOperation operation, EventHandler<ProgressEventArgs> progressDelegate = null, bool rethrowException = false)
		{
			try
			{
				// Background tasks skip output-window setup and progress wiring.
				if (!(operation is BackgroundTask))
				{
					// Output-window setup touches the UI, so it is marshalled when called off the
					// UI thread.
					if (InvokeRequired)
					{
						Dispatcher.Invoke(SetupOutputWindow, operation);
					}
					else
					{
						SetupOutputWindow(operation);
					}
					// A caller-supplied progress handler replaces WriteOutput rather than joining
					// it.
					operation.Progress += (progressDelegate ?? new EventHandler<ProgressEventArgs>(WriteOutput));
				}
				operation.StartTask();
			}
			catch (Exception exception)
			{
				// Cancels whichever operation was last recorded and closes out an open progress
				// window before reporting or rethrowing.
				DataModelOperation?.Cancel();
				if (_ProgressForm?.IsClosed == false)
				{
					_ProgressForm?.SetDone();
				}
				// Rethrow lets the Add methods above roll back their builders.
				if (rethrowException)
				{
					throw;
				}
				InfoBoxWPF.ShowError(this, exception);
			}
		}

		/// <summary>
		/// Records the operation for cancellation and gives it its own cleared output category,
		/// named after its description.
		/// </summary>
		private void SetupOutputWindow(IDataModelOperation operation)
		{
			DataModelOperation = operation;
			_OutputWindow = IdeManager.Instance.OutputWindow;
			_OutputCategory = operation.Description;
			_OutputWindow?.Clear(_OutputCategory);
			_OutputWindow?.ChangeOutputType(_OutputCategory);
		}

		/// <summary>
		/// True only while the progress window exists and is visible.
		/// </summary>
		public bool ShowProgressForm
		{
			get
			{
				return _ProgressForm?.IsVisible == true;
			}
			set
			{
				// Visibility is only changed while the window's dispatcher is still running.
				if (_ProgressForm != null && !_ProgressForm.Dispatcher.HasShutdownFinished)
				{
					_ProgressForm.Visibility = (value ? Visibility.Visible : Visibility.Collapsed);
				}
				// The model browser is disabled exactly while the progress window is visible, read
				// back through the getter after the change above.
				if (IdeManager.Instance!.GetDockableWindowInnerControl("DatamodelBrowser") is Control control)
				{
					control.IsEnabled = !ShowProgressForm;
				}
			}
		}

		/// <summary>
		/// Runs a model action through a worker thread while a progress window is shown, either
		/// modeless (blockOnlyWindow) or modal.
		/// </summary>
		private void RunModelProcess(Action actionToPerform, bool blockOnlyWindow = false)
		{
			try
			{
				// Pending reverse-engineering connection info goes to the model browser's current
				// document and is then cleared.
				if (IdeManager.Instance!.GetDockableWindowInnerControl("DatamodelBrowser") is ModelBrowserBaseControlWPF modelBrowserBaseControl)
				{
					if (modelBrowserBaseControl.CurrentDocument != null && _ReDBInfo != null)
					{
						modelBrowserBaseControl.CurrentDocument.DataModelDocument.DbInfo = _ReDBInfo;
					}
					modelBrowserBaseControl.SetConnectionText();
					_ReDBInfo = null;
				}
				// Brings the lineage builder window forward before work starts.
				IdeManager.Instance.ActivateDockableWindow("LineageBuilder");
				_OutputWindow?.ChangeOutputType(_OutputCategory);
				// The worker thread marshals the action to the component's dispatcher; since that
				// dispatcher is busy with this method, the action runs only once it can pump
				// again, for example inside the progress window's ShowDialog.
				_ReverseEngineerThread = new Thread((ThreadStart)delegate
				{
					if (base.DiagramViewComponent.IsInvokeRequired)
					{
						base.DiagramViewComponent.ComponentDispatcher.Invoke(actionToPerform);
					}
					else
					{
						actionToPerform();
					}
				});
				_ReverseEngineerThread.Start();
				// Created after the thread is started; a marshalled action still sees it, as
				// explained above.
				_ProgressForm = new FormShowProgressTextWPF(null)
				{
					Title = Strings.ReverseEngineerProgress
				};
				// Modeless mode returns at once; cleanup happens in ProgressFormOnFormClosed.
				if (blockOnlyWindow)
				{
					if (InvokeRequired)
					{
						Dispatcher.Invoke(_ProgressForm.Show);
					}
					else
					{
						_ProgressForm.Show();
					}
					_ProgressForm.Closed += ProgressFormOnFormClosed;
					// The view stays frozen and the model browser disabled until the progress
					// window closes.
					IsFrozen = true;
					if (IdeManager.Instance.GetDockableWindowInnerControl("DatamodelBrowser") is Control control2)
					{
						control2.IsEnabled = false;
					}
				}
				else
				{
					// Modal mode blocks here until the window closes.
					if (InvokeRequired)
					{
						Dispatcher.Invoke(new ShowProgress(_ProgressForm.ShowDialog));
					}
					else
					{
						_ProgressForm.ShowDialog();
					}
					bool? dialogResult = _ProgressForm.DialogResult;
					// Only an explicit false, which means the user cancelled, cancels the
					// operation.
					if (dialogResult == false)
					{
						DataModelOperation?.Cancel();
					}
					// Cleared so later WriteOutput calls skip the progress window.
					_ProgressForm = null;
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(this, exception);
			}
		}

		/// <summary>
		/// Ends modeless mode: a cancelled window cancels the operation, and in every case the view
		/// is unfrozen, the browser re-enabled and the field cleared.
		/// </summary>
		private void ProgressFormOnFormClosed(object sender, EventArgs e)
		{
			try
			{
				bool? dialogResult = _ProgressForm.DialogResult;
				if (dialogResult == false)
				{
					DataModelOperation?.Cancel();
				}
			}
			finally
			{
				IsFrozen = false;
				if (IdeManager.Instance.GetDockableWindowInnerControl("DatamodelBrowser") is Control control)
				{
					control.IsEnabled = true;
				}
				_ProgressForm = null;
			}
		}

		/// <summary>
		/// Starts reverse engineering as a background task over the tables chosen earlier;
		/// ReverseEngineeringCompleted applies the result.
		/// </summary>
		private void PerformReverseEngineer()
		{
			try
			{
				FlowDocumentTransaction txn = new FlowDocumentTransaction(Strings.ReverseEngineer);
				// The table list is copied, so later changes to the field do not affect this run.
				DataModelSynchronizerContext context = new DataModelSynchronizerContext(DataModelDocumentBase, txn, Enumerable.ToList(_ReSelectedTables));
				ReverseEngineeringBackgroundTask reverseEngineeringBackgroundTask = new ReverseEngineeringBackgroundTask(DataModelDocumentBase, context)
				{
					ProgressForm = _ProgressForm
				};
				// Recorded so closing the progress window as cancelled reaches this task.
				DataModelOperation = reverseEngineeringBackgroundTask;
				reverseEngineeringBackgroundTask.Completed += ReverseEngineeringCompleted;
				reverseEngineeringBackgroundTask.StartTask();
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(this, exception);
				DataModelOperation?.Cancel();
			}
		}

		/// <summary>
		/// Applies the server's reverse-engineering result to the document on the UI thread.
		/// </summary>
		private void ReverseEngineeringCompleted(object sender, BackgroundTaskEventArgs args)
		{
			// Completion may fire off the UI thread, so the handler reposts itself asynchronously
			// and returns.
			if (InvokeRequired)
			{
				Dispatcher.BeginInvoke(ReverseEngineeringCompleted, sender, args);
				return;
			}
			try
			{
				((base.DiagramDocument as DiagramDocumentFlowModel)?.DiagramControl).IsLoading = true;
				string text = args.Task?.ResultXml;
				DataModelDocumentBase dataModelDocumentBase = (args.Task as ReverseEngineeringBackgroundTask).Document;
				if (text != null && dataModelDocumentBase != null)
				{
					// The context returned in the XML carries both the tables read from the
					// database and the transaction they belong to.
					DataModelSynchronizerContext dataModelSynchronizerContext = XmlConverter.XmlToClassObject<DataModelSynchronizerContext>(text);
					TableList tables = dataModelSynchronizerContext.Tables;
					DataModelSynchronizer dataModelSynchronizer = new DataModelSynchronizer(dataModelDocumentBase, dataModelSynchronizerContext.Txn, tables);
					dataModelSynchronizer.StartTask();
					dataModelSynchronizer.NotifyObservers();
					// Undo entries made under the reverse-engineering transaction are merged by
					// its id, so the whole import is undone in one step.
					DataModelDiagramDocument.FlowDocument?.UndoManager?.MergeTopTransactions(dataModelSynchronizerContext.Txn.UniqueId);
					if (DataModelDiagramDocument.FlowDocument is DataModelDocument dataModelDocument)
					{
						// The flag is set as well as laying out now, so the document is laid out
						// again when next loaded.
						dataModelDocument.AutoLayoutOnNextLoad = true;
					}
					AutoLayout();
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}

		/// <summary>
		/// Repeats until the user confirms refreshing tables that already exist, cancels the
		/// selection, or picks none that exist.
		/// </summary>
		public void CheckIfEntityExists(FormReverseEngineeringWpf form, FlowDocumentActionList actions)
		{
			bool? dialogResult = form.DialogResult;
			if (dialogResult == false)
			{
				return;
			}
			// A selected table counts as existing when an action's layout has the same table name
			// and schema.
			List<TableInfo> list = Enumerable.ToList(Enumerable.Where(form.SelectedTables, (TableInfo o) => Enumerable.Any(actions, (FlowDocumentItemAction a) => a.ItemData is IHasDbLayout hasDbLayout && hasDbLayout.TableInfo?.Name == o.Name && hasDbLayout.TableInfo?.Schema == o.Schema)));
			if (list.Count <= 0)
			{
				return;
			}
			TableInfoList tableInfoList = new TableInfoList();
			tableInfoList.AddRange(list);
			RefreshEntityControlWPF refreshEntityControlWPF = new RefreshEntityControlWPF(tableInfoList);
			bool? refreshConfirmed = refreshEntityControlWPF.ShowDialog();
			// Declining the refresh reopens the selection dialog and checks the new choice.
			if (!refreshConfirmed.GetValueOrDefault())
			{
				// Example: Orders already exists and the user declines; the form reopens, and if
				// Orders is then deselected the next check finds nothing and returns.
				form.ShowDialog();
				CheckIfEntityExists(form, actions);
			}
		}

		/// <summary>
		/// Every message is written to the output window; the progress window only mirrors it when
		/// it exists and was not cancelled.
		/// </summary>
		private void WriteOutput(object sender, ProgressEventArgs args)
		{
			_OutputWindow?.Add(_OutputCategory, args.Message);
			if (_ProgressForm == null || _ProgressForm.DialogResult == false)
			{
				return;
			}
			// A completion event closes out the progress window; any other event shows its message
			// as the loading text.
			if (args.ProcessCompleted)
			{
				_ProgressForm.SetDone();
			}
			else
			{
				_ProgressForm.SetLoadingText(args.Message);
			}
		}

		/// <summary>
		/// Order of the context menu: dataflow object commands, then data-model commands, then the
		/// base commands.
		/// </summary>
		protected override List<ICommand> GetContextSpecificCommands(System.Windows.Point docPoint)
		{
			List<ICommand> list = new List<ICommand>();
			new DataflowToolbarBuilder().AddDocumentObjectCommands(list, docPoint);
			new DataModelToolbarBuilder().AddDataModelContextMenu(list);
			list.AddRange(base.GetContextSpecificCommands(docPoint));
			return list;
		}

		/// <summary>
		/// Starts a union on the server; unlike DataModelUnion, no result is applied here.
		/// </summary>
		public void DataModelUnionBackgroundTask(DataModelOperationsContext context)
		{
			BackgroundTask backgroundTask = new BackgroundTask("DataModelUnion", Strings.DataModelUnion, context);
			JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		/// <summary>
		/// Merges the union model into the context's model, saves the result under the output path
		/// and updates any window already showing that file.
		/// </summary>
		public void DataModelUnion(DataModelOperationsContext context)
		{
			try
			{
				FlowDocumentTransaction flowDocumentTransaction = new FlowDocumentTransaction("Union");
				// Only checks that the current document is a data model; a mismatch throws before
				// any work.
				_ = (DataModelDocument)(object)DataModelDiagramDocument.FlowDocument;
				DataModelUnionProcessor dataModelUnionProcessor = new DataModelUnionProcessor(context.UnionDataModel, context.DataModel, flowDocumentTransaction);
				DataModelDocument dataModelDocument = (DataModelDocument)(object)dataModelUnionProcessor.Union();
				dataModelDocument.Name = context.OutputDataModelFilePath.UncPath;
				dataModelDocument.DbInfo = context.DbInfo;
				// Open documents are matched to the output path without regard to case.
				DataModelDocumentBase dataModelDocumentBase = Enumerable.FirstOrDefault(DataModelOperationHelper.GetAllOpenDataModelDocuments(), (DataModelDocumentBase doc) => string.Equals(doc.Name, context.OutputDataModelFilePath.UncPath, StringComparison.OrdinalIgnoreCase));
				if (dataModelDocumentBase != null)
				{
					// If this view shows the output file, its document is replaced directly;
					// otherwise the first window showing it gets the new instance and is redrawn.
					if (DataModelDiagramDocument.FlowDocument.Name == dataModelDocument.Name)
					{
						DataModelDiagramDocument.FlowDocument = dataModelDocument;
					}
					else
					{
						foreach (IDocumentWindowContentControl document in IdeManager.Instance.GetDocuments())
						{
							if (document is DocumentWindowDataModelBaseWpf documentWindowDataModelBaseWpf && documentWindowDataModelBaseWpf.DataModelDocument == dataModelDocumentBase)
							{
								documentWindowDataModelBaseWpf.CurrentInstance = dataModelDocument;
								documentWindowDataModelBaseWpf.RefreshDiagram();
								break;
							}
						}
					}
				}
				// Saving happens whether or not the output file was open.
				dataModelDocument.Save(context.OutputDataModelFilePath.UncPath);
				dataModelUnionProcessor.NotifyObservers();
				DataModelDiagramDocument.FlowDocument?.UndoManager?.MergeTopTransactions(flowDocumentTransaction.UniqueId);
				// This check compares names with case, unlike the lookup above; only then is this
				// view redrawn and laid out.
				if (DataModelDiagramDocument.FlowDocument.Name == dataModelDocument.Name)
				{
					RefreshDiagram(needsLayoutRefresh: true);
					AutoLayout();
				}
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(this, exception);
			}
		}

		/// <summary>
		/// Consolidates into the current document under one transaction, then merges its undo
		/// entries, redraws and lays out.
		/// </summary>
		public void DataModelConsolidation(DataModelOperationsContext context)
		{
			try
			{
				FlowDocumentTransaction flowDocumentTransaction = new FlowDocumentTransaction("Consolidation");
				ConsolidationDataModelBuilder consolidationDataModelBuilder = new ConsolidationDataModelBuilder((DataModelDocument)(object)DataModelDiagramDocument.FlowDocument, context, flowDocumentTransaction);
				consolidationDataModelBuilder.Consolidate();
				consolidationDataModelBuilder.NotifyObservers();
				DataModelDiagramDocument.FlowDocument?.UndoManager?.MergeTopTransactions(flowDocumentTransaction.UniqueId);
				RefreshDiagram(needsLayoutRefresh: true);
				AutoLayout();
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(this, exception);
			}
		}

		/// <summary>
		/// Chooses the server task from the copy settings; key mapping wins over everything else.
		/// </summary>
		public void CopyDatabase(DatabaseCopyContext context)
		{
			string taskName;
			// No model path on either side means a direct database-to-database copy.
			if (context.DatabaseCopyMigrationSettingsOptions.MigrationWithKeyMapping)
			{
				taskName = "DatabaseMigrationWithKeyMapping";
			}
			else if (string.IsNullOrWhiteSpace(context.DataModelFilePath?.UncPath) && string.IsNullOrWhiteSpace(context.DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath))
			{
				taskName = "DatabaseToDatabaseCopy";
			}
			else
			{
				// Example: a target model path gives model-to-model; only a source model path
				// gives model-to-database.
				taskName = ((!string.IsNullOrWhiteSpace(context.DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath)) ? "DataModelToDataModelCopy" : "DataModelToDatabaseCopy");
			}
			string description = Strings.CopyDatabaseTables;
			BackgroundTask backgroundTask = new BackgroundTask(taskName, description, context)
			{
				IsLoop = true
			};
			JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		/// <summary>
		/// Truncate, import and export only start named server tasks with their contexts and apply
		/// nothing to this view.
		/// </summary>
		public void TruncateAllTables(DatabaseDeleteContext context)
		{
			string name = "TruncateDatabaseTables";
			string description = Strings.TruncateAllTables;
			BackgroundTask backgroundTask = new BackgroundTask(name, description, context);
			JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		public void ImportDataFromFiles(ImportDataFromFilesContext context)
		{
			string name = "ImportIntoDatabaseFromFiles";
			string description = Strings.ImportFilesIntoDb;
			BackgroundTask backgroundTask = new BackgroundTask(name, description, context)
			{
				IsLoop = true
			};
			JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		public void ExportDataToFiles(ExportDataToFilesContext context)
		{
			string name = "ExportDataToFiles";
			string description = Strings.ExportDbIntoFiles;
			BackgroundTask backgroundTask = new BackgroundTask(name, description, context)
			{
				IsLoop = true
			};
			JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		/// <summary>
		/// Changes the database provider on the current document, which must be a full data model.
		/// </summary>
		public void ChangeDataProvider(DataProviderType selectedProvider)
		{
			((DataModelDocument)(object)DataModelDiagramDocument.FlowDocument).ChangeDbProvider(selectedProvider);
		}

		/// <summary>
		/// Foreign-key counterpart of GetCandidatePrimaryKeys; the detected relationships go to
		/// resultCallback instead of being applied.
		/// </summary>
		public long GetCandidateForeignKeys(DataModelProfilerForeignKeysContext context, Action<ForeignKeyDetector.Relationship[]> resultCallback)
		{
			string callbackId = Guid.NewGuid().ToString();
			context.CallbackId = callbackId;
			_pendingForeignKeyCallbacks[callbackId] = resultCallback;
			context.DetectionOnlyMode = true;
			BackgroundTask backgroundTask = new BackgroundTask("DataModelForeignKeyDetector", Strings.IdentifyForeignKeys, context);
			backgroundTask.Completed += CandidateForeignKeyTaskCompleted;
			return JaldaLinContext.Client.BackgroundTaskManager.StartTask(backgroundTask);
		}

		/// <summary>
		/// Delivers the returned relationship array, which may be null, to the callback matched by
		/// id.
		/// </summary>
		private void CandidateForeignKeyTaskCompleted(object sender, BackgroundTaskEventArgs args)
		{
			if (args.Task?.ResultXml == null)
			{
				return;
			}
			try
			{
				DataModelProfilerForeignKeysContext dataModelProfilerForeignKeysContext = XmlConverter.XmlToClassObject<DataModelProfilerForeignKeysContext>(args.Task.ResultXml);
				ForeignKeyDetector.Relationship[] relationships = dataModelProfilerForeignKeysContext.Relationships;
				// The callback is run before it is removed, so a callback that throws stays
				// pending.
				if (!string.IsNullOrEmpty(dataModelProfilerForeignKeysContext.CallbackId) && _pendingForeignKeyCallbacks.TryGetValue(dataModelProfilerForeignKeysContext.CallbackId, out var value))
				{
					value(relationships);
					_pendingForeignKeyCallbacks.Remove(dataModelProfilerForeignKeysContext.CallbackId);
				}
				else if (_pendingForeignKeyCallbacks.Count == 1)
				{
					// Without a usable id, the result goes to the only pending callback; with two
					// or more pending, none is called.
					Enumerable.First(_pendingForeignKeyCallbacks.Values)(relationships);
					_pendingForeignKeyCallbacks.Clear();
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError("Error processing foreign key candidates: " + ex.Message);
			}
		}
	}
}
