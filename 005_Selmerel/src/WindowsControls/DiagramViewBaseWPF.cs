using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.WindowsControlsWPF;
using Point = System.Windows.Point;

namespace Selmerel.WindowsControls
{
/// <summary>
/// Base class interface for all node based diagram views
/// </summary>
public abstract class DiagramViewBaseWPF : BaseUserControlWPF, IUndoRedoCommandObserver, IDeterminesCutCopyPasteEdit, IDiagramView, IDiagramWrapperObject, IDiagram, IDisposable, IProvidesDescriptor
{
#region Public constants

/// <summary>
/// Maximum zoom (scale level) for the diagram (300%)
/// </summary>
internal const float MaximumZoom = 3.0f;

/// <summary>
/// Minimum zoom (scale level) for the diagram (10%)
/// </summary>
internal const float MinimumZoom = .1f;

#endregion

#region Public properties

/// <summary>
/// Gets a grabbing <see cref="Cursor"/> icon, to be used when the user
/// has selected a diagram element, and is dragging it
/// </summary>
public static Cursor GrabbingCursor => IconManager.GetCursor(Localizable.Images.Grabbing24);

/// <summary>
/// Gets a grab <see cref="Cursor"/> icon, to be used when the user
/// has hovered his mouse over a diagram element, and is ready to drag it
/// </summary>
public static Cursor GrabCursor => IconManager.GetCursor(Localizable.Images.Grab24);

/// <summary>
/// Diagram view component
/// </summary>
protected IDiagramViewComponent DiagramViewComponent { get; set; }

/// <summary>
/// Diagram View Component
/// </summary>
/// <returns></returns>
public IDiagramViewComponent GetComponentView()
{
return DiagramViewComponent;
}

/// <summary>
/// Wrapped object instance
/// for simulation
/// </summary>
public object WrappedObject => DiagramViewComponent;

/// <summary>
/// Gets/sets the page settings that define print geometry
/// </summary>
protected PageSettings PrintPageSettings { get; set; } = new PageSettings();

#endregion

#region Constructor

/// <summary>
/// Public constructor
/// </summary>
public DiagramViewBaseWPF()
{
// The component must be created before AddInternalDiagramComponent, because that method subscribes
// to the component's events and assigns it as Content.
InitializeComponent();

// Create an instance of the internal diagram view
// component. This component performs the actual
// diagram drawing for diagram objects with pre-defined
// borders (e.g. DesignNodes)
DiagramViewComponent = CreateDiagramComponent();

// Add the internal diagram component to the UI view
// as a diagram document.
AddInternalDiagramComponent();

// The Load and Unload handlers are attached last, after the component exists, because OnLoad reads
// PaperColor through it.
Loaded += OnLoad;
Unloaded += OnUnloaded;
}


void InitializeComponent()
{
}

#endregion

#region Events

/// <summary>
/// Single-clicked on a diagram object
/// </summary>
public event EventHandler ObjectContextClicked;

/// <summary>
/// Double-clicked on a diagram object
/// </summary>
public event EventHandler<DiagramObjectEventArgs> ObjectDoubleClicked;

/// <summary>
/// A link between two objects was created
/// </summary>
public event EventHandler<DiagramSelectionEventArgs> LinkCreated;

/// <summary>
/// Diagram selection has been deleted
/// </summary>
public event EventHandler SelectionDeleting;

/// <summary>
/// Diagram selection has been moved
/// </summary>
public event EventHandler SelectionMoved;

/// <summary>
/// User has hovered over a selection
/// </summary>
public event EventHandler<DiagramObjectEventArgs> ObjectHover;

/// <summary>
/// User has hovered over the background
/// </summary>
public event EventHandler<DiagramObjectEventArgs> BackgroundHover;

/// <summary>
/// User has clicked the background
/// </summary>
public event EventHandler BackgroundSingleClicked;

#endregion

#region Public Properties

/// <summary>
/// First input representing the penultimate context click
/// </summary>
protected DiagramObjectEventArgs FirstInput => DiagramViewComponent.FirstInput;

/// <summary>
/// This property is set by DocumentWindowDiagram on creation for diagram.
/// </summary>
public DocumentWindowDiagramWpf DiagramWindow { get; internal set; }

#endregion

/// <summary>
/// Zooms the diagram to fit into the view
/// </summary>
public virtual void ZoomToFit()
{
// Bounds are recomputed from the objects before rescaling, so RescaleToFit fits the current
// content and not a stale extent.
var document = DiagramViewComponent.Document;

// The bounds update and the rescale share one transaction, so they form a single undoable step
// named by the ZoomToFit string.
DiagramViewComponent.StartTransaction();
document.Bounds = document.ComputeBounds();

DiagramViewComponent.RescaleToFit();

DiagramViewComponent.FinishTransaction(Localizable.Strings.ZoomToFit);
}

/// <summary>
/// Checks the acceptable ratings for diagram scale and adjusts accordingly
/// </summary>
/// <param name="scale"></param>
internal static void EnsureScaleBounds(ref float scale)
{
// Values above MaximumZoom become 3.0 and values below MinimumZoom become 0.1; anything in between
// is left as it is.
if (scale > MaximumZoom)
{
scale = MaximumZoom;
return;
}

if (scale < MinimumZoom)
{
scale = MinimumZoom;
}
}

/// <summary>
/// Enlarges the current diagram by dividing its scale by 90%
/// </summary>
public virtual void ZoomIn()
{
// Dividing by 0.9 and rounding to two decimals means 1.00 becomes 1.11 and 1.11 becomes 1.23. Near
// the upper bound the result is clamped to 3.0.
var newScale = (float)(Math.Round(DocScale / 0.9f * 100) / 100);
EnsureScaleBounds(ref newScale);

DocScale = newScale;
}

/// <summary>
/// Scales the current diagram to 90% of its current scale
/// </summary>
public virtual void ZoomOut()
{
// Multiplying by 0.9 and rounding to two decimals means 1.00 becomes 0.90 and 0.90 becomes 0.81.
// At 0.11 the result 0.099 rounds to 0.10, so it stays inside the minimum.
var newScale = (float)(Math.Round(DocScale * 0.9f * 100) / 100);
EnsureScaleBounds(ref newScale);

DocScale = newScale;
}

/// <summary>
/// Arranges diagram in its most organised layout.
/// </summary>
public virtual void AutoLayout()
{
DiagramViewComponent.AutoLayout();
}


/// <summary>
/// Scroll so the specified document rectangle is visible
/// </summary>
/// <param name="bounds">Document rectangle to show</param>
public void ScrollRectangleToVisible(Rect bounds)
{
DiagramViewComponent.ScrollRectangleToVisible(bounds);
}


/// <summary>
/// Shows the print dialog and stores the chosen page settings
/// </summary>
public void PageSetup()
{
// page setup
var printDialog = new PrintDialog();

// The dialog is seeded from the stored settings so it opens on the last chosen paper size and
// orientation.
if (PrintPageSettings != null)
{
printDialog.PrintTicket.PageMediaSize = new PageMediaSize(
PrintPageSettings.PaperSize.Width * 96.0 / 100.0,
PrintPageSettings.PaperSize.Height * 96.0 / 100.0);
printDialog.PrintTicket.PageOrientation = PrintPageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
}

// The settings are replaced only when the user confirms the dialog. A missing media width or
// height becomes 0 through GetValueOrDefault.
if (printDialog.ShowDialog() == true)
{
PrintPageSettings = new PageSettings
{
PaperSize = new PaperSize
{
Width = (int)Math.Round(printDialog.PrintTicket.PageMediaSize.Width.GetValueOrDefault() * 100.0 / 96.0),
Height = (int)Math.Round(printDialog.PrintTicket.PageMediaSize.Height.GetValueOrDefault() * 100.0 / 96.0)
},
Landscape = printDialog.PrintTicket.PageOrientation == PageOrientation.Landscape
};
}
}

/// <summary>
/// Undoes the last command
/// </summary>
public virtual void Undo()
{
Undo(1);
}

/// <summary>
/// Redoes the last command that was undone
/// </summary>
public virtual void Redo()
{
Redo(1);
}

/// <summary>
/// Undoes the last <paramref name="commandCount"/> commands
/// </summary>
/// <param name="commandCount">Number of commands to undo</param>
public virtual void Undo(int commandCount)
{
throw new NotImplementedException();
}

/// <summary>
/// Redoes the last <paramref name="commandCount"/> commands that were undone
/// </summary>
/// <param name="commandCount">Number of commands to redo</param>
public virtual void Redo(int commandCount)
{
throw new NotImplementedException();
}

/// <summary>
/// Edits the diagram
/// </summary>
public virtual void Edit()
{
throw new NotImplementedException();
}

/// <summary>
/// Raises <see cref="UndoRedoUpdated"/> on the control's dispatcher
/// </summary>
protected void RaiseUndoRedoUpdatedEvent()
{
// BeginInvoke queues the event on the control's dispatcher, so handlers run later on the UI thread
// and not inside the caller's stack.
Dispatcher.BeginInvoke(new Action(() => UndoRedoUpdated?.Invoke(this, EventArgs.Empty)));
}

/// <summary>
/// Only objects implementing ICollapsible are expanded. The raiseChange argument is not read here.
/// </summary>
public virtual void ExpandAll(bool raiseChange = true)
{
var objs = Document.GetObjects();
foreach (ICollapsible c in objs.OfType<ICollapsible>())
c.Expand();
}

/// <summary>
/// Only objects implementing ICollapsible are collapsed; all other objects are left as they are.
/// </summary>
public virtual void CollapseAll()
{
var objs = Document.GetObjects();
foreach (ICollapsible c in objs.OfType<ICollapsible>())
c.Collapse();
}

/// <summary>
/// The argument is not used. The result is the document point that matches the control's screen
/// origin.
/// </summary>
protected virtual Point GetDocumentPoint(object obj)
{
// PointFromScreen maps screen (0,0) into this control's coordinates, and the component then
// converts that point to document space.
var p = PointFromScreen(new Point(0.0, 0.0));
return DiagramViewComponent.ConvertViewToDoc(p);
}

/// <summary>
/// Converts a view-based input (e.g. from a mouse click) into a diagram document point
/// </summary>
/// <param name="x">X-coordinate of the view point</param>
/// <param name="y">Y-coordinate of the view point</param>
protected Point GetViewToDocPoint(int x, int y)
{
// The cast requires the component to be a UserControl, so any other IDiagramViewComponent throws
// InvalidCastException here.
var p = ((UserControl)DiagramViewComponent).PointFromScreen(new Point(x, y));
return DiagramViewComponent.ConvertViewToDoc(p);
}

/// <summary>
/// Creates a point from the given coordinates
/// </summary>
/// <param name="X">X-coordinate of the point</param>
/// <param name="Y">Y-coordinate of the point</param>
protected Point GetDocumentPointF(double X, double Y)
{
// No conversion happens here: the coordinates are returned unchanged as a Point.
var p = new Point(X, Y);
return p;
}

internal void PrintPreview()
{
throw new NotImplementedException();
}

internal void Print()
{
throw new NotImplementedException();
}

/// <summary>
/// Returns all commands in the undo stack
/// </summary>
/// <returns>Array of command names</returns>
public virtual string[] GetUndoCommands()
{
throw new NotImplementedException();
}

/// <summary>
/// Returns all commands in the redo stack
/// </summary>
/// <returns>Array of command names</returns>
public virtual string[] GetRedoCommands()
{
throw new NotImplementedException();
}

/// <summary>
/// Fires when a command is undone or redone
/// </summary>
public event EventHandler<EventArgs> UndoRedoUpdated;

/// <summary>
/// The cut, copy, paste, delete, undo and redo checks all delegate to the component, which takes
/// this view as its Evaluator.
/// </summary>
public virtual bool CanEditCut()
{
return DiagramViewComponent.CanDiagramEditCut();
}

public virtual bool CanEditCopy()
{
return DiagramViewComponent.CanDiagramCopy();
}

public virtual bool CanEditPaste()
{
return DiagramViewComponent.CanDiagramPaste();
}

public virtual bool CanUndo()
{
return DiagramViewComponent.CandiagramUndo();
}

public virtual bool CanRedo()
{
return DiagramViewComponent.CandiagramRedo();
}

public virtual bool CanEditDelete()
{
return DiagramViewComponent.CanDiagramDelete();
}

public virtual void EditCut()
{
DiagramViewComponent.EditCut();
}

public virtual void EditCopy()
{
DiagramViewComponent.EditCopy();
}

public virtual void EditPaste()
{
DiagramViewComponent.EditPaste();
}

public virtual void EditDelete()
{
DiagramViewComponent.EditDelete();
}

public virtual void SelectAll()
{
DiagramViewComponent.SelectAll();
}

/// <summary>
/// If selectableOnly, then doc and view need not be specified.
/// </summary>
protected IDiagramObject PickObject(bool doc, bool view, Point p, bool selectableOnly)
{
return DiagramViewComponent.PickObject(doc, view, p, selectableOnly);
}

public BitmapImage GetBitmapFromDocument(
IDiagramDocument diagramDocument,
Rect bounds,
float scale,
bool paper)
{
return DiagramViewComponent.GetBitmapFromDocument(diagramDocument, bounds, scale, paper);
}

/// <summary>
/// Releases resources held by the view
/// </summary>
public virtual void Dispose()
{
}

/// <summary>
/// Gets the descriptor.
/// </summary>
/// <returns></returns>
/// <exception cref="NotImplementedException"></exception>
public virtual IDescriptor GetDescriptor() => throw new NotImplementedException();

/// <summary>
/// Called when control is unloaded; To be used by derived classes
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
{
}

/// <summary>
/// Called when control is loaded
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
protected virtual void OnLoad(object sender, RoutedEventArgs e)
{
// The background is set on Load rather than in the constructor, so PaperColor is read from the
// component once it is in the tree.
Background = PaperColor;
}

/// <summary>
/// Inherited from user control to handle key up events on the diagrams
/// </summary>
/// <param name="e">Event arguments</param>
protected override void OnKeyUp(KeyEventArgs e)
{
// Every key release resets the cursor to Arrow, which ends the Hand cursor set while Control is
// held down.
base.OnKeyUp(e);

// If cursor is not set to arrow, set the cursor back to arrow.
Cursor = Cursors.Arrow;
}

/// <summary>
/// Inherited from user control to handle key down events on the diagrams
/// </summary>
/// <param name="e">Event arguments</param>
protected override void OnKeyDown(KeyEventArgs e)
{
// Hand is shown only when the cursor is currently Arrow, so other cursors such as grab or grabbing
// are not overwritten.
base.OnKeyDown(e);

// If the Control modifier key is pressed, set mouse cursor to hand.
if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && Cursor == Cursors.Arrow)
Cursor = Cursors.Hand;
}

/// <summary>
/// Adds the internal diagram component to the view.
/// NOTE: DO NOT REMOVE! changing this will result in breaking changes
/// </summary>
void AddInternalDiagramComponent()
{
// Set content to null
Content = null;

// Set view component's document instance
OnCreateDiagramDocument();

// Listen to events from the view component
DiagramViewComponent.ObjContextClicked += DiagramViewComponent_ObjContextClicked;
// Background context clicks go through the virtual OnBackgroundContextClicked, which by default
// raises ObjectContextClicked.
DiagramViewComponent.BackContextClicked += DiagramViewComponent_BackContextClicked;

DiagramViewComponent.ObjDoubleClicked += DiagramViewComponent_ObjDoubleClicked;
DiagramViewComponent.DiagramLinkCreated += DiagramViewComponent_DiagramLinkCreated;
DiagramViewComponent.DiagramSelectionDeleting += DiagramViewComponent_DiagramSelectionDeleting;
DiagramViewComponent.DiagramBackgroundHover += DiagramViewComponent_DiagramBackgroundHover;
DiagramViewComponent.DiagramObjectHover += DiagramViewComponent_DiagramObjectHover;
DiagramViewComponent.DiagramSelectionMoved += DiagramViewComponent_DiagramSelectionMoved;
DiagramViewComponent.DiagramInternalDragDrop += DiagramViewComponent_DiagramInternalDragDrop;
DiagramViewComponent.DiagramBackgroundSingleClicked += DiagramViewComponent_DiagramBackgroundSingleClicked;
DiagramViewComponent.DiagramDragDrop += DiagramViewComponent_DiagramDragDrop;
DiagramViewComponent.DiagramEditCut += DiagramViewComponent_DiagramEditCut;
DiagramViewComponent.DiagramDragOver += DiagramViewComponent_DiagramDragOver;

// Set diagram component's evaluator instance
DiagramViewComponent.Evaluator = this;

// Set content to the diagram view
Content = DiagramViewComponent;
}

/// <summary>
/// Must be overridden in concrete classes.  This function should
/// create a view component of the proper type (e.g. DiagramView_Tree
/// or DiagramView_Schema).
/// </summary>
protected virtual IDiagramViewComponent CreateDiagramComponent()
{
// By default NullDiagramComponent is returned, and nearly every member of it throws. Subclasses
// must override this method because the constructor calls it.
return new NullDiagramComponent();
}

/// <summary>
/// Sets properties in the view-component wrapper before it is inserted into the view
/// </summary>
protected virtual void OnCreateDiagramDocument()
{
// This runs inside the base constructor, before any derived constructor body, so overrides cannot
// depend on derived fields being set.
DiagramViewComponent.InitializeDocument();
}

#region IDiagramView Members

/// <summary>
/// Control located on the right hand side of the diagram view
/// </summary>
public Control RightBar => DiagramViewComponent.RightBar;

/// <summary>
/// Control located on the bottom of the diagram view
/// </summary>
public Control BottomBar => DiagramViewComponent.BottomBar;

#endregion

#region Event handling; DiagramViewComponent events are handled here and packaged as DiagramView events

/// <summary>
/// Fired after <see cref="IDiagramViewComponent.DiagramEditCut"/> is fired; no action is taken
/// </summary>
private void DiagramViewComponent_DiagramEditCut(object sender, EventArgs e)
{
}

/// <summary>
/// Fires when the diagram background is single-clicked
/// </summary>
private void DiagramViewComponent_DiagramBackgroundSingleClicked(object sender, EventArgs e)
{
BackgroundSingleClicked?.Invoke(this, e);
}

/// <summary>
/// Fires when selected objects have been moved
/// </summary>
private void DiagramViewComponent_DiagramSelectionMoved(object sender, EventArgs e)
{
SelectionMoved?.Invoke(this, e);
}

/// <summary>
/// Fires when the user hovers his mouse cursor over a diagram object
/// </summary>
private void DiagramViewComponent_DiagramObjectHover(object sender, DiagramObjectEventArgs e)
{
ObjectHover?.Invoke(this, e);
}

/// <summary>
/// Fires when the user hovers his mouse over the diagram background
/// </summary>
private void DiagramViewComponent_DiagramBackgroundHover(object sender, DiagramObjectEventArgs e)
{
BackgroundHover?.Invoke(this, e);
}

/// <summary>
/// Fires when diagram selection is being deleted
/// </summary>
private void DiagramViewComponent_DiagramSelectionDeleting(object sender, EventArgs e)
{
SelectionDeleting?.Invoke(this, e);
}

/// <summary>
/// Fires represents the user's creation of a diagram link between two diagram elements
/// </summary>
private void DiagramViewComponent_DiagramLinkCreated(object sender, DiagramSelectionEventArgs e)
{
LinkCreated?.Invoke(this, e);
}

/// <summary>
/// Fires when user double-clicks on a diagram object
/// </summary>
private void DiagramViewComponent_ObjDoubleClicked(object sender, DiagramObjectEventArgs e)
{
ObjectDoubleClicked?.Invoke(this, e);
}

/// <summary>
/// Fires when user context-clicks on the diagram background
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void DiagramViewComponent_BackContextClicked(object sender, DiagramObjectEventArgs e)
{
OnBackgroundContextClicked(e);
}

/// <summary>
/// Fires when a draggable wpf element is dragged over the diagram
/// </summary>
private void DiagramViewComponent_DiagramDragOver(object sender, EventArgs e)
{
// The arguments are passed on even when they are not DragEventArgs, in which case OnDragOver
// receives null. Handled is set only when the cast succeeds.
var arg = e as DragEventArgs;
OnDragOver(arg);

if (arg != null)
arg.Handled = true;
}

/// <summary>
/// Fires when user initiates an internal drag drop on the diagram
/// </summary>
private void DiagramViewComponent_DiagramInternalDragDrop(object sender, EventArgs e)
{
DoInternalDrop(e);
}

/// <summary>
/// Fires when user initiates a shell(desktop or browser) drag drop on the diagram
/// </summary>
private async void DiagramViewComponent_DiagramDragDrop(object sender, EventArgs e)
{
// This is an async void handler, so exceptions are caught here and shown to the user. Otherwise
// they would escape to the dispatcher.
try
{
await DoDragDrop(e);
}
catch (Exception exception)
{
InfoBoxWPF.ShowError(exception);
}
}

/// <summary>
/// Fires when user context-clicks a diagram object
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void DiagramViewComponent_ObjContextClicked(object sender, EventArgs e)
{
ObjectContextClicked?.Invoke(this, e);
}

#endregion

#region API for overridden Diagram Class

/// <summary>
/// Fires when user context-clicks on the diagram background
/// </summary>
/// <param name="evt"></param>
protected virtual void OnBackgroundContextClicked(DiagramObjectEventArgs evt)
{
// Background context clicks raise the same event as object context clicks, so handlers have to
// inspect the arguments to tell the two apart.
ObjectContextClicked?.Invoke(this, evt);
}

/// <summary>
/// Fired when user initiates an internal drag drop on the diagram
/// </summary>
protected virtual void DoInternalDrop(EventArgs evt)
{
}

/// <summary>
/// Fired when user initiates a shell(desktop or browser) drag drop on the diagram
/// </summary>
/// <param name="evt"></param>
/// <returns></returns>
protected virtual Task DoDragDrop(EventArgs evt)
{
// Returns an already completed task, so by default a shell drop does nothing.
return Task.CompletedTask;
}

#endregion

#region API FOR DiagramView.java

public IDiagramDocument DiagramDocument
{
get => Document;
set => Document = value;
}

/// <summary>
/// Document, colors, scale and the other properties hold no state of their own; each reads and
/// writes straight through to the component.
/// </summary>
IDiagramDocument Document
{
get => DiagramViewComponent.Document;
set => DiagramViewComponent.Document = value;
}

protected Brush SecondarySelectionColor
{
get => DiagramViewComponent.SecondarySelectionColor;
set => DiagramViewComponent.SecondarySelectionColor = value;
}

protected Brush PrimarySelectionColor
{
get => DiagramViewComponent.PrimarySelectionColor;
set => DiagramViewComponent.PrimarySelectionColor = value;
}

protected Brush NoFocusSelectionColor
{
get => DiagramViewComponent.NoFocusSelectionColor;
set => DiagramViewComponent.NoFocusSelectionColor = value;
}

protected float BoundingHandlePenWidth
{
get => DiagramViewComponent.BoundingHandlePenWidth;
set => DiagramViewComponent.BoundingHandlePenWidth = value;
}

public Brush ShadowColor
{
get => DiagramViewComponent.ShadowColor;
set => DiagramViewComponent.ShadowColor = value;
}

public bool DragsRealtime
{
get => DiagramViewComponent.DragsRealtime;
set => DiagramViewComponent.DragsRealtime = value;
}

public bool ContextClickSingleSelection
{
get => DiagramViewComponent.ContextClickSingleSelection;
set => DiagramViewComponent.ContextClickSingleSelection = value;
}

/// <summary>
/// IsFrozen is the only flag stored on this view itself; it is not forwarded to the component.
/// </summary>
private bool _IsFrozen;

public virtual bool IsFrozen
{
get => _IsFrozen;
set => _IsFrozen = value;
}

public bool AllowLink
{
get => DiagramViewComponent.AllowLink;
set => DiagramViewComponent.AllowLink = value;
}

public bool AllowMove
{
get => DiagramViewComponent.AllowMove;
set => DiagramViewComponent.AllowMove = value;
}

public virtual bool ShowEditors { get; set; }

public float DocScale
{
get => DiagramViewComponent.DocScale;

set => DiagramViewComponent.DocScale = value;
}

public Point DocPosition
{
get => DiagramViewComponent.DocPosition;

set => DiagramViewComponent.DocPosition = value;
}

public int HoverDelay
{
get => DiagramViewComponent.HoverDelay;
set => DiagramViewComponent.HoverDelay = value;
}

public System.Windows.Input.Cursor DefaultCursor
{
get => DiagramViewComponent.DefaultCursor;
set => DiagramViewComponent.DefaultCursor = value;
}

public Brush PaperColor
{
get => DiagramViewComponent.PaperColor;
set => DiagramViewComponent.PaperColor = value;
}

public IDiagramSelection Selection => DiagramViewComponent.Selection;

#endregion
}

/// <summary>
/// Every member throws NotImplementedException, and the events are never raised, so a view that
/// uses this component fails as soon as it touches any member.
/// </summary>
public class NullDiagramComponent : IDiagramViewComponent, IDiagramView
{
public string ComponentName => throw new NotImplementedException();

public bool IsInvokeRequired => throw new NotImplementedException();

public Dispatcher ComponentDispatcher => throw new NotImplementedException();

public IDiagramDocument Document { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Cursor DefaultCursor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public float DocScale { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public IDeterminesCutCopyPasteEdit Evaluator { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public IDiagramSelection Selection => throw new NotImplementedException();
public bool AllowLink { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Brush SecondarySelectionColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Brush PrimarySelectionColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public bool AllowMove { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Brush NoFocusSelectionColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public float BoundingHandlePenWidth { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public int HoverDelay { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public DiagramObjectEventArgs FirstInput => throw new NotImplementedException();
public Point DocPosition { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Brush ShadowColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public bool DragsRealtime { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public bool ContextClickSingleSelection { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Brush PaperColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
public Control RightBar => throw new NotImplementedException();
public Control BottomBar => throw new NotImplementedException();
public DependencyObject ComponentParent => throw new NotImplementedException();
public string Name => throw new NotImplementedException();

public event EventHandler ObjContextClicked;
public event EventHandler<DiagramObjectEventArgs> BackContextClicked;
public event EventHandler<DiagramObjectEventArgs> ObjDoubleClicked;
public event EventHandler<DiagramSelectionEventArgs> DiagramLinkCreated;
public event EventHandler DiagramSelectionDeleting;
public event EventHandler DiagramSelectionMoved;
public event EventHandler<DiagramObjectEventArgs> DiagramObjectHover;
public event EventHandler<DiagramObjectEventArgs> DiagramBackgroundHover;
public event EventHandler DiagramInternalDragDrop;
public event EventHandler DiagramDragDrop;
public event EventHandler DiagramDragOver;
public event EventHandler DiagramBackgroundSingleClicked;
public event EventHandler DiagramEditCut;
public event EventHandler DiagramEditCopy;
public event EventHandler DiagramEditPaste;

public void AutoLayout(bool isLayeredLayout = true)
{
throw new NotImplementedException();
}

public bool CanDiagramCopy()
{
throw new NotImplementedException();
}

public bool CanDiagramDelete()
{
throw new NotImplementedException();
}

public bool CanDiagramEditCut()
{
throw new NotImplementedException();
}

public bool CanDiagramPaste()
{
throw new NotImplementedException();
}

public bool CandiagramRedo()
{
throw new NotImplementedException();
}

public bool CandiagramUndo()
{
throw new NotImplementedException();
}

public bool CanInsertObjects()
{
throw new NotImplementedException();
}

public Point ConvertViewToDoc(Point pt)
{
throw new NotImplementedException();
}

public void EditCopy()
{
throw new NotImplementedException();
}

public void EditCut()
{
throw new NotImplementedException();
}

public void EditDelete()
{
throw new NotImplementedException();
}

public void EditPaste()
{
throw new NotImplementedException();
}

public bool FinishTransaction(string zoomToFit)
{
throw new NotImplementedException();
}

public BitmapImage GetBitmapFromDocument(IDiagramDocument document, Rect bounds, float scale, bool paper)
{
throw new NotImplementedException();
}

public void InitializeDocument()
{
throw new NotImplementedException();
}

public IDiagramObject PickObject(bool doc, bool view, Point p, bool selectableOnly)
{
throw new NotImplementedException();
}

public void RescaleToFit()
{
throw new NotImplementedException();
}

public void ScrollRectangleToVisible(Rect bounds)
{
throw new NotImplementedException();
}

public void SelectAll()
{
throw new NotImplementedException();
}

public bool StartTransaction()
{
throw new NotImplementedException();
}
}
}

namespace Selmerel.WindowsControls
{
/// <summary>
/// Determines whether edit operations are currently available
/// </summary>
public interface IDeterminesCutCopyPasteEdit
{
bool CanEditCut();

bool CanEditCopy();

bool CanEditPaste();

bool CanEditDelete();

bool CanUndo();

bool CanRedo();
}

/// <summary>
/// Defines the base features for all node based diagrams
/// </summary>
public interface IDiagramViewComponent : IDiagramView
{
string ComponentName { get; }

bool IsInvokeRequired { get; }

Dispatcher ComponentDispatcher { get; }
/// <summary>
/// The diagram document
/// </summary>
IDiagramDocument Document { get; set; }

#region Diagram mouse events

/// <summary>
/// Event fired when user single-clicks a diagram object
/// </summary>
event EventHandler ObjContextClicked;

/// <summary>
/// Event fired when user single-clicks the background of the diagram
/// </summary>
event EventHandler<DiagramObjectEventArgs> BackContextClicked;

/// <summary>
/// Event fired when user double-clicks a diagram object
/// </summary>
event EventHandler<DiagramObjectEventArgs> ObjDoubleClicked;

/// <summary>
/// Event fired when user creates a link between two diagram objects
/// </summary>
event EventHandler<DiagramSelectionEventArgs> DiagramLinkCreated;

/// <summary>
/// Event fired before user deletes diagram selection
/// </summary>
event EventHandler DiagramSelectionDeleting;

/// <summary>
/// Event fired when user moves diagram selection
/// </summary>
event EventHandler DiagramSelectionMoved;

/// <summary>
/// Event fired when user hovers his mouse over a diagram object
/// </summary>
event EventHandler<DiagramObjectEventArgs> DiagramObjectHover;

/// <summary>
/// Event fired when user hovers his mouse over the diagram background
/// </summary>
event EventHandler<DiagramObjectEventArgs> DiagramBackgroundHover;

/// <summary>
/// Event fired when user initiates an internal drag drop on the diagram
/// </summary>
event EventHandler DiagramInternalDragDrop;

/// <summary>
/// Event fired when user initiates a shell(desktop or browser) drag drop on the diagram
/// </summary>
event EventHandler DiagramDragDrop;

/// <summary>
/// Event fired when user drags a draggable wpf element over the diagram
/// </summary>
event EventHandler DiagramDragOver;

/// <summary>
/// Event fired when use single-clicks the diagram background
/// </summary>
event EventHandler DiagramBackgroundSingleClicked;

/// <summary>
/// Event fired when user initiates a cut
/// </summary>
event EventHandler DiagramEditCut;

/// <summary>
/// Event fired when user initiates a copy
/// </summary>
event EventHandler DiagramEditCopy;

/// <summary>
/// Event fired when user initiates a paste
/// </summary>
event EventHandler DiagramEditPaste;

#endregion

/// <summary>
/// The cursor that appears while the mouse is over this diagram.
/// </summary>
Cursor DefaultCursor { get; set; }

/// <summary>
/// The scale of the diagram.
/// </summary>
float DocScale { get; set; }

/// <summary>
/// Gets the current selections of edit operations.
/// This is set by <code>DiagramViewBaseWPF</code> on initialisation.
/// </summary>
IDeterminesCutCopyPasteEdit Evaluator { get; set; } 

/// <summary>
/// The diagram selection. 
/// </summary>
IDiagramSelection Selection { get; }

/// <summary>
/// if true, user can draw links between objects..
/// </summary>
bool AllowLink { get; set; }

/// <summary>
/// The color for unfocused diagram objects.  This color is used to outline and mask all diagram objects 
/// when the diagram does not have focus. If colorsAlternateSelections is false, 
/// then this is the color used for all selected (non-focused) diagram objects.  
/// </summary>
Brush SecondarySelectionColor { get; set; }

/// <summary>
/// The color used for primary selected diagram objects.
/// </summary>
Brush PrimarySelectionColor { get; set; }

/// <summary>
/// if true, user can move or reshape objects.
/// </summary>
bool AllowMove { get; set; }

/// <summary>
/// The color to be used for unfocused selected diagram objects.
/// This overrides colorsAlternateSelections and is used when no alternate color is specified.  
/// </summary>
Brush NoFocusSelectionColor { get; set; }

/// <summary>
/// The pen width of the handles used to reshape a diagram object.
/// </summary>
float BoundingHandlePenWidth { get; set; }

/// <summary>
/// The delay before a hover event is raised.
/// </summary>
int HoverDelay { get; set; }

/// <summary>
/// Represents the input of the penultimate context click.
/// </summary>
DiagramObjectEventArgs FirstInput { get; }

/// <summary>
/// Represets the coordinates of the center of the view.
/// </summary>
Point DocPosition { get; set; }

/// <summary>
/// The color of the drop shadow behind the diagram objects
/// </summary>
Brush ShadowColor { get; set; }

/// <summary>
/// Indicates whether or not objects will be dragged "realtime," i.e. animate
/// while being dragged, with the connecting links "stretching" between their new and
/// old positions, or simply move outlines of themselves while being dragged 
/// and move there for real once they are dropped.
/// </summary>
bool DragsRealtime { get; set; }

/// <summary>
/// Indicates whether a context-click on an already-selected object causes all other objects to
/// be deselected. Set this to false when you want users to be able to context-click
/// on an object and choose its methods without deselecting all other objects. Set it to true
/// when you want users to select and deselect objects using the mouse.
/// </summary>
bool ContextClickSingleSelection { get; set; }

/// <summary>
/// Represents the color of the diagram background
/// </summary>
Brush PaperColor { get; set; }

/// <summary>
/// Scales the diagram view to fit the max and min coordinates of all diagram objects into the view region
/// </summary>
void RescaleToFit();

/// <summary>
/// Converts a view-based value into a document-based value
/// </summary>
/// <param name="pt">Point in diagram-view coordinates</param>
Point ConvertViewToDoc(Point pt);

/// <summary>
/// Determines whether it is possible to cut any of the currently selected diagram objects
/// </summary>
bool CanDiagramEditCut();

/// <summary>
/// Determines whether it is possible to copy any of the currently selected diagram objects
/// </summary>
bool CanDiagramCopy();

/// <summary>
/// Determines whether it is possible to paste a diagram control into the current selection
/// </summary>
bool CanDiagramPaste();

/// <summary>
/// Determines whether it is possible to delete the currently selected diagram objects
/// </summary>
bool CanDiagramDelete();

/// <summary>
/// Determines whether it is possible to undo an the most recent diagram update
/// </summary>
bool CandiagramUndo();

/// <summary>
/// Determines whether it is possible to redo an already performed action
/// </summary>
bool CandiagramRedo();

/// <summary>
/// Cuts the current selection
/// </summary>
void EditCut();

/// <summary>
/// Copies the current selection
/// </summary>
void EditCopy();

/// <summary>
/// Paste the current selection into the diagram
/// </summary>
void EditPaste();

/// <summary>
/// Deletes the current diagram selection
/// </summary>
void EditDelete();

/// <summary>
/// Selects all objects in the diagram
/// </summary>
void SelectAll();

/// <summary>
/// Returns a bitmap image of the diagram
/// </summary>
/// <param name="document">Diagram document to convert</param>
/// <param name="bounds">The boundary that set the width of the image</param>
/// <param name="scale">The scale of the image</param>
/// <param name="paper">should the background be the color of the paper rather than transparent</param>
BitmapImage GetBitmapFromDocument(IDiagramDocument document, Rect bounds, float scale, bool paper);

void ScrollRectangleToVisible(Rect bounds);

/// <summary>
/// Finds a visible object in the diagram matching the specified point
/// </summary>
/// <param name="doc"></param>
/// <param name="view"></param>
/// <param name="p"></param>
/// <param name="selectableOnly"></param>
/// <returns></returns>
IDiagramObject PickObject(bool doc, bool view, Point p, bool selectableOnly);

/// <summary>
/// Control located on the right hand side of the diagram view
/// </summary>
Control RightBar { get; }


/// <summary>
/// Control located on the bottom of the diagram view
/// </summary>
Control BottomBar { get; }

/// <summary>
/// The parent of the component
/// </summary>
DependencyObject ComponentParent { get; }

/// <summary>
/// Start of startTransaction/finishTransaction block.  Transactions are
/// used to collect a sequence of one or more updates into a single 
/// undo/redoable command.  Any update to a diagram object that has 
/// already been opened for update needn't be opened again for update
/// during a transaction.  If startTransaction() returns false, then a transaction
/// was already in progress and this call had no effect.
/// </summary>
bool StartTransaction();

/// <summary>
/// End of startTransaction/finishTransaction block
/// </summary>
/// <param name="zoomToFit"></param>
/// <returns></returns>
bool FinishTransaction(string zoomToFit);

/// <summary>
/// Arranges diagram objects in their most organised layout
/// </summary>
/// <param name="isLayeredLayout"></param>
void AutoLayout(bool isLayeredLayout = true);

/// <summary>
/// Identifies if the view can dynamically add additional objects
/// </summary>
/// <returns>True if additional objects can be added/ otherwise false</returns>
bool CanInsertObjects();

/// <summary>
/// Sets properties in the document before it is inserted into the view
/// </summary>
void InitializeDocument();
}
}
