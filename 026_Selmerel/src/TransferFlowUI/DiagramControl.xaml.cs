/*
 * Hosts a GoXam diagram (myDiagram) as a WPF control and relays its events, commands, layout and
 * selection to the surrounding editor. The constructor installs a custom command handler, part
 * manager and tools, and removes the diagram's own Edit and Delete command bindings. After each
 * completed layout the control applies the stored scale or zooms to fit, and hides the loading
 * screen. It then drains a queue of actions that were deferred while the document loaded. Mouse,
 * model and tool events are re-raised as this control's events or passed to the shared
 * DiagramEventHandler. Dragging a tree item starts the linking tool from that item's port.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Selmerel.BaseControlsWPF;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.DiagramWPF.PartManager;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Layout;
using Northwoods.GoXam.Model;
using Northwoods.GoXam.Tool;
using DiagramPanel = Northwoods.GoXam.DiagramPanel;
using DraggingTool = Northwoods.GoXam.Tool.DraggingTool;

namespace Selmerel.TransferFlowUI
{
	public partial class DiagramControl : UserControl, IDiagramViewComponent
	{
		private Cursor _DefaultCursor;
		/// <summary>
		/// Scale remembered while the panel is absent; LayoutCompleted applies it to the panel on
		/// the first pass.
		/// </summary>
		private float _DocScale;
		public IDiagramSelection _Selection = null;
		/// <summary>
		/// Holds the view passed to the constructor.
		/// </summary>
		public Control ContextControl = null;
		public bool IsFullyLoaded;
		/// <summary>
		/// While true, AutoLayout defers itself into _PostLoadActions instead of running;
		/// ProcessPostLoadActions clears it.
		/// </summary>
		public bool IsLoading;

		public bool AutoLayoutOnLoad;

		public Dispatcher ComponentDispatcher => Dispatcher;
		public string ComponentName => Name;
		/// <summary>
		/// True when the caller is on a thread other than this control's dispatcher thread.
		/// </summary>
		public bool IsInvokeRequired => !Dispatcher.CheckAccess();
		public DiagramEventHandler DiagramEventHandler => DiagramEventHandler.DiagramEventHandlerInstance;

		/// <summary>
		/// Actions deferred until loading ends, run in FIFO order by ProcessPostLoadActions; the
		/// concurrent queue lets callers enqueue from any thread.
		/// </summary>
		private ConcurrentQueue<System.Action> _PostLoadActions = new ConcurrentQueue<System.Action>();
		/// <summary>
		/// Started in the constructor, shown in timeTaken after each layout, and stopped when the
		/// loading screen is hidden.
		/// </summary>
		public Stopwatch Watch = new Stopwatch();

		/// <summary>
		/// Defaults to false; TreeItemDrag does nothing while the document's view component has
		/// AllowLink set.
		/// </summary>
		public static readonly DependencyProperty AllowLinkProperty = DependencyProperty.Register("AllowLink", typeof(bool), typeof(DiagramControl), new PropertyMetadata(false));
		private BaseControlsWPF.DragDropHelper<Control> DragDropHelper;

		public static readonly DependencyProperty PaperColorProperty =
			DependencyProperty.Register("PaperColor", typeof(Brush), typeof(DiagramControl),
				new PropertyMetadata(Brushes.Gray));

		/// <summary>
		/// Does not call InitializeComponent, so XAML-named elements such as myDiagram stay
		/// unassigned and members that use them need the other constructor.
		/// </summary>
		public DiagramControl()
		{
		}

		public DiagramControl(DiagramViewBaseWPF view)
		{
			Watch.Start();
			InitializeComponent();

			myDiagram.AllowDragOut = true;
			myDiagram.InitialLayoutCompleted += MyDiagram_InitialLayoutCompleted;
			myDiagram.LayoutCompleted += MyDiagram_LayoutCompleted;

			try
			{
				// Set while tools and handlers are installed so nodeControl_SizeChanged ignores
				// size changes raised during setup.
				SuspendEvents = true;
				view.HorizontalContentAlignment = HorizontalAlignment.Stretch;
				view.VerticalAlignment = VerticalAlignment.Stretch;
				ContextControl = view;
				myDiagram.InitialPosition = new Point(0, 0);
				myDiagram.LayoutManager.Animated = false;
				// The view is cast with "as", so the handler receives null when the view is not a
				// DiagramViewFlowBaseWpf.
				myDiagram.CommandHandler = new CustomCommandHandler(view as DiagramViewFlowBaseWpf);
				// Handlers attach to the model the diagram holds at this moment.
				SubscribeEvents();
				AddCustomTools();
			}
			finally
			{
				// Runs even if setup throws: the diagram's routed command bindings named Edit or
				// Delete are gathered first and removed afterwards, because removing them while
				// enumerating CommandBindings would break the enumeration.
				var bindingsToRemove = new List<CommandBinding>();
				foreach (CommandBinding binding in myDiagram.CommandBindings)
				{
					if (binding.Command is RoutedCommand editCommand && editCommand.Name.Equals("Edit"))
					{
						bindingsToRemove.Add(binding);
					}
					if (binding.Command is RoutedCommand deleteCommand && deleteCommand.Name.Equals("Delete"))
					{
						bindingsToRemove.Add(binding);
					}
				}
				foreach (CommandBinding binding in bindingsToRemove)
				{
					myDiagram.CommandBindings.Remove(binding);
				}
				SuspendEvents = false;
			}
		}

		/// <summary>
		/// True until the first layout completes with a panel present; that pass applies the stored
		/// scale instead of zooming to fit.
		/// </summary>
		bool IsInitialLayout = true;

		public IDiagramDocument Document
		{
			// Both accessors cast, so a model that is not a DiagramDocumentFlowModel throws
			// InvalidCastException.
			get { return (DiagramDocumentFlowModel)myDiagram.Model; }
			set { myDiagram.Model = (DiagramDocumentFlowModel)value; }
		}

		public bool AllowLink
		{
			get { return (bool)GetValue(AllowLinkProperty); }
			set { SetValue(AllowLinkProperty, value); }
		}

		public Cursor DefaultCursor
		{
			get
			{
				// Compares the cursors' string forms and reports a None cursor as Arrow; the
				// setter writes the control's Cursor rather than this backing field.
				if (_DefaultCursor?.ToString() == Cursors.None.ToString()) return Cursors.Arrow;
				return _DefaultCursor;
			}
			set { Cursor = value; }
		}

		public float DocScale
		{
			// Reads the live panel scale when the panel exists, otherwise the stored value; for
			// example, setting 0.5 before the template is applied stores 0.5, and the first
			// LayoutCompleted applies it.
			get { return (float)(myDiagram?.Panel?.Scale ?? _DocScale); }
			set
			{
				if (myDiagram?.Panel != null)
				{
					myDiagram.Panel.Scale = value;
				}

				_DocScale = value;
			}
		}

		public IDeterminesCutCopyPasteEdit Evaluator { get; set; }
		public TreeViewItemPort SelectedTreeViewItemPort { get; set; }

		/// <summary>
		/// Created on first access over myDiagram and reused afterwards.
		/// </summary>
		public IDiagramSelection Selection => _Selection ?? (_Selection = new DiagramSelectedParts(myDiagram));

		protected bool SuspendEvents { get; set; }

		public Brush SecondarySelectionColor { get; set; }
		public Brush PrimarySelectionColor { get; set; }
		public bool AllowMove { get; set; }
		public Brush NoFocusSelectionColor { get; set; }
		public float BoundingHandlePenWidth { get; set; }
		public int HoverDelay { get; set; }

		public DiagramObjectEventArgs FirstInput => null;

		public Point DocPosition { get; set; }
		public Brush ShadowColor { get; set; }

		public bool DragsRealtime
		{
			// Forwards to whichever DraggingTool is installed; AddCustomTools replaces the tool
			// and sets this to false, so set it only after construction.
			get { return this.myDiagram.DraggingTool.IsRealtime; }
			set { this.myDiagram.DraggingTool.IsRealtime = value; }
		}

		public bool ContextClickSingleSelection { get; set; }

		public Brush PaperColor
		{
			get { return (Brush)GetValue(PaperColorProperty); }
			set { SetValue(PaperColorProperty, value); }
		}

		public Control RightBar => null;

		public Control BottomBar => null;

		public DependencyObject ComponentParent => Parent;

		public event EventHandler ObjContextClicked;
		public event EventHandler<DiagramObjectEventArgs> BackContextClicked;
		public event EventHandler<DiagramObjectEventArgs> ObjDoubleClicked;
		public event EventHandler<DiagramSelectionEventArgs> DiagramLinkCreated;
		public event EventHandler DiagramSelectionDeleting;
		public event EventHandler DiagramSelectionMoved;
		public event EventHandler<DiagramObjectEventArgs> DiagramObjectHover;
		public event EventHandler<DiagramObjectEventArgs> DiagramBackgroundHover;
		public event EventHandler DiagramDragOver;
		public event EventHandler DiagramInternalDragDrop;
		public event EventHandler DiagramDragDrop;
		public event EventHandler DiagramBackgroundSingleClicked;
		public event EventHandler DiagramEditCut;
		public event EventHandler DiagramEditCopy;
		public event EventHandler DiagramEditPaste;

		/// <summary>
		/// The action runs on the dispatcher thread when ProcessPostLoadActions next drains the
		/// queue.
		/// </summary>
		public void AddActionToPostLoadQueue(System.Action action)
		{
			_PostLoadActions.Enqueue(action);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			DiagramDragOver?.Invoke(this, e);
		}

		/// <summary>
		/// Moves keyboard focus to the diagram once the first layout exists, so command keys reach
		/// it.
		/// </summary>
		private void MyDiagram_InitialLayoutCompleted(object sender, DiagramEventArgs e)
		{
			myDiagram.Focus();
		}

		public bool ZoomToFit
		{
			get;
			set;
		}

		public bool HideLoadingScreen = true;

		/// <summary>
		/// Runs after every layout pass. The first pass with a panel applies _DocScale and a
		/// 48-unit auto-scroll margin and clears ZoomToFit, so a pending zoom request does not
		/// override the stored scale. Later passes zoom once when ZoomToFit is set by RescaleToFit
		/// or AutoLayout.
		/// </summary>
		private void MyDiagram_LayoutCompleted(object sender, DiagramEventArgs e)
		{
			try
			{
				timeTaken.Text = $"Document loaded in {TimeSpan.FromMilliseconds(Watch.ElapsedMilliseconds)}";

				if (IsInitialLayout && myDiagram?.Panel != null)
				{
					myDiagram.Panel.Scale = _DocScale;
					myDiagram.Panel.AutoScrollRegion = new Thickness(48);
					IsInitialLayout = false;
					ZoomToFit = false;
				}
				else if (ZoomToFit)
				{
					myDiagram?.Panel?.ZoomToFit();
					ZoomToFit = false;
				}

				// The loading screen is hidden, and the timer stopped, only when HideLoadingScreen
				// is true.
				if (HideLoadingScreen)
				{
					LoadingScreen.Visibility = Visibility.Hidden;
					myDiagram.Visibility = Visibility.Visible;
					Watch.Stop();
				}
				// The drag helper is created once, on the first pass that has a panel; its
				// ItemDrag is routed to TreeItemDrag.
				if (DragDropHelper == null && myDiagram?.Panel is DiagramPanel panel)
				{
					DragDropHelper = new DragDropHelper<Control>(panel);
					DragDropHelper.ItemDrag += TreeItemDrag;
				}
				if (HideLoadingScreen)
				{
					// Because TryDequeue loops until the queue is empty, an action that enqueues
					// another action has it run in the same drain.
					ProcessPostLoadActions();
				}
			}
			catch (Exception exc)
			{
				// Layout failures are shown in a dialog instead of propagating back into the
				// diagram's layout code.
				FormShowExceptionWPF.ShowException(exc, "Error loading diagram");
			}
			finally
			{
				// Repeats the hide in finally so the loading screen goes away even when the try
				// block threw.
				if (HideLoadingScreen)
				{
					LoadingScreen.Visibility = Visibility.Hidden;
					myDiagram.Visibility = Visibility.Visible;
					Watch.Stop();
				}
			}

			if (HideLoadingScreen)
			{
				// Placed after the try/catch so queued actions still run when the try block threw
				// before reaching its own drain.
				ProcessPostLoadActions();
			}
		}

		private void ProcessPostLoadActions()
		{
			// Cleared before the actions run, so a deferred AutoLayout executes instead of
			// queueing itself again.
			IsLoading = false;
			while (_PostLoadActions.TryDequeue(out System.Action action))
			{
				action();
			}
		}

		void SubscribeEvents()
		{
			myDiagram.Model.Changed += OnModelChanged;
			myDiagram.SelectionChanged += OnSelectionChanged;
			myDiagram.TemplateApplied += MyDiagram_TemplateApplied;
		}

		private void MyDiagram_TemplateApplied(object sender, DiagramEventArgs e)
		{
			// The panel exists only after the template is applied. Its bring-into-view requests
			// are marked handled so focusing a node does not make ancestors scroll.
			myDiagram.Panel.RequestBringIntoView += DiagramControl_RequestBringIntoView;
		}

		private void DiagramControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}

		void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes go to the shared handler rather than to an event on this control.
			DiagramEventHandler.OnDiagramSelectionChanged(this, e);
		}

		void OnModelChanged(object sender, ModelChangedEventArgs e)
		{
			// Only added links raise DiagramLinkCreated here, with empty args; MyDiagram_LinkDrawn
			// raises it carrying the new link.
			if (e.Change == ModelChange.AddedLink)
			{
				DiagramLinkCreated?.Invoke(sender, new DiagramSelectionEventArgs());
			}
		}

		void AddCustomTools()
		{
			// myDiagram_SelectionMoved casts DraggingTool to CustomDraggingTool, so replacing that
			// tool with another type makes the cast throw.
			myDiagram.PartManager = new CustomPartManager(this);
			myDiagram.DraggingTool = new CustomDraggingTool();
			myDiagram.DragSelectingTool = new CustomDragSelectingTool();
			myDiagram.LinkingTool = new CustomLinkingTool();
			myDiagram.ResizingTool = new NonRealTimeResizingTool(isRealtime: false);
			myDiagram.DraggingTool.IsRealtime = false;
		}

		public void RescaleToFit()
		{
			// Sets the flag before relaying out so LayoutCompleted zooms to fit; on the initial
			// layout that pass clears the flag instead.
			ZoomToFit = true;
			myDiagram.LayoutManager.LayoutDiagram(LayoutInitial.InvalidateAll, true);
		}

		public Point ConvertViewToDoc(Point pt)
		{
			return new Point(pt.X, pt.Y);
		}

		public bool CanDiagramEditCut()
		{
			return myDiagram.CommandHandler.CanCut();
		}

		public bool CanDiagramCopy()
		{
			return myDiagram.CommandHandler.CanCopy();
		}

		public bool CanDiagramPaste()
		{
			return myDiagram.CommandHandler.CanPaste();
		}

		public bool CanDiagramDelete()
		{
			return myDiagram.CommandHandler.CanDelete();
		}

		UndoManager GetUndoManager()
		{
			// Yields null when the model has no FlowDocument, which the undo and redo checks treat
			// as false.
			return ((ObservedDocument)(Document as DiagramDocumentFlowModel).FlowDocument)?.UndoManager;
		}

		public bool CandiagramUndo()
		{
			var undoManager = GetUndoManager();

			return undoManager != null && undoManager.CanUndo;
		}

		public bool CandiagramRedo()
		{
			var undoManager = GetUndoManager();

			return undoManager != null && undoManager.CanRedo;
		}

		public void EditCut()
		{
			// The edit event is raised only after the command handler has finished the operation.
			myDiagram.CommandHandler.Cut();
			DiagramEditCut?.Invoke(this, EventArgs.Empty);
		}

		public void EditCopy()
		{
			myDiagram.CommandHandler.Copy();
			DiagramEditCopy?.Invoke(this, EventArgs.Empty);
		}

		public void EditPaste()
		{
			myDiagram.CommandHandler.Paste();
			DiagramEditPaste?.Invoke(this, EventArgs.Empty);
		}

		public void EditDelete()
		{
			myDiagram.CommandHandler.Delete();
		}

		public void SelectAll()
		{
			myDiagram.CommandHandler.SelectAll();
		}

		public BitmapImage GetBitmapFromDocument(IDiagramDocument document, Rect bounds, float scale, bool paper)
		{
			return null;
		}

		public void ScrollRectangleToVisible(Rect bounds)
		{
		}

		public IDiagramObject PickObject(bool doc, bool view, Point p, bool selectableOnly)
		{
			// Converts the view point to model coordinates and searches only the Nodes layer, so
			// links are never returned. Nav climbs visual parents until it reaches an
			// IDiagramObject; the result is null when nothing is found.
			Point pt = myDiagram.Panel.TransformViewToModel(new Point(p.X, p.Y));

			Visual Nav(Visual element)
			{
				DependencyObject parent = element;
				while (parent != null && parent as IDiagramObject == null)
				{
					parent = VisualTreeHelper.GetParent(parent);
				}

				return parent as Visual;
			}

			return myDiagram.Panel.FindElementAt<Visual>(pt, Nav, delegate { return true; }, SearchLayers.Nodes) as IDiagramObject;
		}

		public bool StartTransaction()
		{
			// Every transaction opens under the name "Transaction"; FinishTransaction passes its
			// argument as the commit name.
			return myDiagram.Model.StartTransaction("Transaction");
		}

		public bool FinishTransaction(string zoomToFit)
		{
			return myDiagram.Model.CommitTransaction(zoomToFit);
		}

		public void AutoLayout(bool isLayeredLayout = true)
		{
			// While loading, the call is queued with the same argument and runs after the first
			// completed layout.
			if (IsLoading)
			{
				AddActionToPostLoadQueue(() => AutoLayout(isLayeredLayout));
				return;
			}

			var layout = CreateLayout(isLayeredLayout);

			layout.DoLayout(myDiagram.Nodes, myDiagram.Links);

			// Flags the next LayoutCompleted pass to zoom the result to fit.
			ZoomToFit = true;
		}

		DiagramLayout CreateLayout(bool isLayeredLayout)
		{
			// False selects a force-directed layout that sets port spots. True selects a
			// left-to-right layered layout with 150 between layers, 5 between columns, and
			// depth-first initial ordering.
			if (isLayeredLayout == false)
			{
				return new ForceDirectedLayout { Diagram = myDiagram, SetsPortSpots = true };
			}

			return new LayeredDigraphLayout
			{
				Diagram = myDiagram,
				FlowDirection = FlowDirection.LeftToRight,
				SetsPortSpots = false,
				ColumnSpacing = 5,
				LayerSpacing = 150,
				PackOption = LayeredDigraphPack.AspectRatio | LayeredDigraphPack.Straighten | LayeredDigraphPack.AlignAll,
				InitializeOption = LayeredDigraphInitIndices.DepthFirstOut
			};
		}

		public bool CanInsertObjects()
		{
			// Insertion is allowed exactly when the model is modifiable.
			return myDiagram.Model.Modifiable;
		}

		private void DiagramObject_MouseLeave(object sender, MouseEventArgs e)
		{
			// Leaving a node is reported as background hover with no object.
			DiagramBackgroundHover?.Invoke(sender, new DiagramObjectEventArgs(null, MouseButton.Left, Key.None, false));
		}

		private void DiagramObject_MouseEnter(object sender, MouseEventArgs e)
		{
			// Expects sender to be a BaseNodeControl; any other sender makes the a.Node access
			// throw.
			BaseNodeControl a = sender as BaseNodeControl;
			Rect bounds = a.Node.Bounds;

			DiagramObjectHover?.Invoke(sender, new DiagramObjectEventArgs(a, MouseButton.Left, Key.None, false));
		}

		private void myDiagram_Drop(object sender, DragEventArgs e)
		{
			DiagramDragDrop?.Invoke(sender, e);
		}

		private void myDiagram_LeftClick(object sender, MouseButtonEventArgs e)
		{
			// Clicks on the bare panel count as background clicks; any other source focuses the
			// first selected node.
			if (e.OriginalSource is DiagramPanel)
			{
				DiagramBackgroundSingleClicked?.Invoke(sender, e);
			}
			else
			{
				SelectNode(sender);
			}
		}

		private void SelectNode(object sender)
		{
			(this.Selection?.First as BaseNodeControl)?.Focus();
		}

		private void myDiagram_RightClick(object sender, MouseButtonEventArgs e)
		{
			if (e.OriginalSource is DiagramPanel)
			{
				// Only background right-clicks are handled here, carrying the last mouse point in
				// model coordinates; node right-clicks go through Node_MouseRightClick.
				var point = myDiagram.LastMousePointInModel;
				this.BackContextClicked?.Invoke(sender, new DiagramObjectEventArgs(null, MouseButton.Right, Key.None, false)
				{
					DocPoint = point
				});
			}
		}

		private void Node_MouseRightClick(object sender, MouseButtonEventArgs e)
		{
			this.ObjContextClicked?.Invoke(sender, e);
			// Marked handled so the click stops routing upward once the object event has been
			// raised.
			e.Handled = true;
		}

		public void InitializeDocument()
		{
			Document = new DiagramDocumentFlowModel(myDiagram);
		}

		private void NodeControl_NodeHeaderDoubleClick(object sender, EventArgs e)
		{
			IDiagramObject obj;
			if (sender is IDiagramObject diagramObject)
			{
				obj = diagramObject;
			}
			else
			{
				// For senders that are not diagram objects, the visual tree is climbed to the
				// nearest BaseNodeControl; obj is null if none is found.
				var parent = VisualTreeHelper.GetParent(sender as FrameworkElement);

				while (parent != null && !(parent is BaseNodeControl))
				{
					parent = VisualTreeHelper.GetParent(parent);
				}

				obj = parent as IDiagramObject;
			}
			ObjDoubleClicked?.Invoke(sender, new DiagramObjectEventArgs(obj, MouseButton.Left, Key.LeftShift, true));
		}

		private void MyDiagram_LinkDrawn(object sender, DiagramEventArgs e)
		{
			// Wraps the newly drawn link, adds it to the selection, and raises DiagramLinkCreated
			// carrying it.
			BaseLinkControl diLink = BaseLinkControl.CreateDiagramLink((Link)e.Part);
			Selection.Add(diLink);
			DiagramSelectionEventArgs diEvent = new DiagramSelectionEventArgs
			{
				DiagramObject = diLink
			};
			DiagramLinkCreated?.Invoke(sender, diEvent);
		}

		private void myDiagram_SelectionMoved(object sender, DiagramEventArgs e)
		{
			// Moves that CustomDraggingTool marks as invalid drops raise nothing and leave focus
			// unchanged.
			if (!((CustomDraggingTool)myDiagram.DraggingTool).IsValidDrop)
				return;

			DiagramSelectionMoved?.Invoke(sender, EventArgs.Empty);
			DiagramEventHandler.OnSelectionMoved(sender, EventArgs.Empty);
			SelectNode(sender);
		}

		private void myDiagram_SelectionDeleting(object sender, DiagramEventArgs e)
		{
			DiagramSelectionDeleting?.Invoke(this, new CancelEventArgs());
		}

		private void NodeControl_NodeCollapse(object sender, System.EventArgs e)
		{
			OnCollapseExpandOperationCompleted(sender);
		}

		private void NodeControl_NodeExpand(object sender, System.EventArgs e)
		{
			OnCollapseExpandOperationCompleted(sender);
		}

		/// <summary>
		/// Reports the node's bounds, with this control's Name as the source, after a collapse or
		/// expand.
		/// </summary>
		private async void OnCollapseExpandOperationCompleted(object sender)
		{
			if (!(sender is BaseNodeControl nodeControl))
			{
				return;
			}

			((DiagramDocumentFlowModel)myDiagram.Model).RaiseBoundsChanged([BaseNodeControl.CreateDiagramNode(nodeControl.Node)], Name);
		}

		private void nodeControl_SizeChanged(object sender, DiagramEventArgs e)
		{
			// Ignored while the model suspends flow-document updates or while SuspendEvents is set
			// during construction.
			if (Document is DiagramDocumentModelBase baseModel && baseModel.SuspendFlowDocumentUpdates)
			{
				return;
			}
			if (SuspendEvents)
			{
				return;
			}
			BaseNodeControl nodeControl = BaseNodeControl.CreateDiagramNode(e.Part) as BaseNodeControl;

			if (nodeControl is null)
			{
				return;
			}
			// Collapsed nodes are resized to fit their content, while expanded nodes record their
			// actual height as InitHeight; both then report their new bounds.
			if (!nodeControl.Data.IsNodeExpanded)
			{
				nodeControl.SizeToFit();
			}
			else
			{
				nodeControl.Data.InitHeight = e.Part.ActualHeight;
			}

			DiagramDocumentFlowModel model = (DiagramDocumentFlowModel)myDiagram.Model;
			model.RaiseBoundsChanged([BaseNodeControl.CreateDiagramNode(e.Part)], Name);
		}

		private void myDiagram_Loaded(object sender, RoutedEventArgs e)
		{
			IsFullyLoaded = true;
		}

		private void LinkControl_MouseDoubleClick(object sender, System.EventArgs e)
		{
			ObjDoubleClicked?.Invoke(sender, new DiagramObjectEventArgs(sender as BaseLinkControl, MouseButton.Left, Key.None, true));
		}

		private void myDiagram_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// A background press without Ctrl clears the selection; holding Ctrl keeps it so the
			// selection can be extended.
			if (e.OriginalSource is DiagramPanel && (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
			{
				Selection.Clear();
			}
		}

		private void myDiagram_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Modify this value to change the magnitude of scrolling with mousewheel/touchpad
			double scrollyness = 0.2;

			if (sender is ScrollViewer scrollViewer)
			{
				// Each scroll change moves up by 0.1 × scrollyness; with 0.2 an offset of 100
				// becomes 99.98.
				double step = scrollViewer.VerticalOffset - (0.1 * scrollyness);
				scrollViewer.ScrollToVerticalOffset(step);
				e.Handled = true;
			}
		}

		protected virtual void TreeItemDrag(object sender, DragDropEventArgs<Control> dragEventArgs)
		{
			var diagramDocument = Document as DiagramDocumentFlowModel;
			// Drags start links only on a flow model, and only while the document's view has
			// AllowLink off.
			if (diagramDocument is null)
            {
				return;
            }
			if(diagramDocument.DiagramViewComponent.AllowLink)
			{
                return;
            }
			AllowDrop = true;

			if (dragEventArgs.DraggedElement != null)
			{
				FrameworkElement element = null;

				var parent = (DependencyObject)dragEventArgs.DraggedElement;
				// Only elements whose DataContext is a TreeItem or an AiListElement can start a
				// link.
				if (parent is FrameworkElement draggedElement && draggedElement.DataContext is not TreeItem && draggedElement.DataContext is not AiListElement)
				{
					return;
				}

				// Go up the visual tree until we reach the port or the treeview item
				while (parent != null && !(parent is Port) && !(parent is TreeViewItemPort))
				{
					parent = VisualTreeHelper.GetParent(parent);
				}

				element = parent as FrameworkElement;

				// A tree-view item is replaced by its right port, so links start from that side.
				if (element is TreeViewItemPort portItem)
				{
					element = portItem.RightPort as FrameworkElement;
				}

				if (element is Port port)
				{
					element = port;
				}

				// Items whose port only takes incoming links cannot start a link from this side.
				if (element?.DataContext is TreeItem treeItem && treeItem.Direction == PortDirection.Incoming)
				{
					return;
				}

				// Activating the linking tool directly makes the drag draw a link from the
				// resolved element, which is null when no port was found.
				var linkingTool = myDiagram.LinkingTool;
				linkingTool.StartElement = element;

				myDiagram.CurrentTool = linkingTool;
				myDiagram.CurrentTool.DoActivate();

				// Refreshes the temporary link so it follows the new start element straight away.
				myDiagram.LinkingTool.TemporaryLink?.InvalidateRelationships();
			}
		}

		private void myDiagram_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			var diagram = sender as Northwoods.GoXam.Diagram;
			var diagramPanel = diagram?.Panel;

			if (diagramPanel == null)
			{
				return;
			}

			// Create a dummy MouseButtonEventArgs
			var args = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
			{
				RoutedEvent = Mouse.MouseDownEvent,
				Source = diagramPanel
			};

			// Call the right-click handler with the dummy event
			myDiagram_RightClick(sender, args);
			// Background context menus are routed through myDiagram_RightClick with a synthetic
			// mouse event whose source is the panel; marking the event handled stops the default
			// context menu from opening.
			e.Handled = true;
		}
	}
}
