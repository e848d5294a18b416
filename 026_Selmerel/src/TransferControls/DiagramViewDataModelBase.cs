/*
 * Provides a data-model diagram view that turns links drawn between entity nodes into
 * relationships, places dropped table metadata on the diagram and runs database reverse
 * engineering. The link mode drives the cursor, whether nodes can be moved or linked, and a
 * diagram refresh. Dragged table lists go to the flow document's AddTables, and a single dropped
 * TableInfo adds an existing action to the current view. Reverse engineering passes its inputs
 * through the _Re* fields to a worker thread while a modal progress form blocks the UI thread
 * until the worker calls SetDone. EntityTypesAllowed holds the entity types this view accepts and
 * is always replaced with a new array, never edited in place.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Northwoods.Go;
using Northwoods.Go.Layout;

namespace Selmerel.TransferControls
{
    public class DiagramViewDataModelBase : DiagramViewFlowBase
    {
        /// <summary>
        /// Null means HasTableType reports every type as not allowed; the helpers below replace the
        /// array rather than mutate it, so a caller holding the old array keeps its old contents.
        /// </summary>
        public DataModelEntityType[] EntityTypesAllowed;

        /// <summary>
        /// Replaces the whole set; calling with no arguments stores an empty array, not null.
        /// </summary>
        internal void SetTableTypesAllowed(params DataModelEntityType[] entityTypes)
        {
            EntityTypesAllowed = entityTypes;
        }

        /// <summary>
        /// Works on a list copy and stores a fresh array; List.Remove drops only the first match,
        /// so a duplicated entry would survive once. Example: {Table, Fact} minus Fact gives
        /// {Table}.
        /// </summary>
        internal void RemoveTableTypeAllowed(DataModelEntityType dataModelEntityType)
        {
            if (EntityTypesAllowed == null)
            {
                EntityTypesAllowed = new DataModelEntityType[] { dataModelEntityType };
                return;
            }

            // An absent type leaves the existing array untouched.
            if (!HasTableType(dataModelEntityType))
            {
                return;
            }

            var allowedList = ToList();
            allowedList.Remove(dataModelEntityType);

            EntityTypesAllowed = allowedList.ToArray();
        }

        private List<DataModelEntityType> ToList()
        {
            return new(EntityTypesAllowed);
        }

        /// <summary>
        /// Example: {Table} plus Fact gives {Table, Fact}; adding Table again returns early, so
        /// this method never creates duplicates.
        /// </summary>
        internal void AddTableTypeAllowed(DataModelEntityType dataModelEntityType)
        {
            if (EntityTypesAllowed == null)
            {
                EntityTypesAllowed = new DataModelEntityType[] { dataModelEntityType };
                return;
            }

            if (HasTableType(dataModelEntityType))
            {
                return;
            }

            var allowedList = ToList();
            allowedList.Add(dataModelEntityType);

            EntityTypesAllowed = allowedList.ToArray();
        }

        /// <summary>
        /// Linear scan with enum equality; a null set answers false for every type.
        /// </summary>
        internal bool HasTableType(DataModelEntityType entityType)
        {
            if (EntityTypesAllowed == null)
            {
                return false;
            }

            return EntityTypesAllowed.Any(allowedTableType => allowedTableType == entityType);
        }

        private ViewMode _ViewLevel;

        /// <summary>
        /// Static, so every view instance shares these colour, pen and brush objects.
        /// </summary>
        public static readonly Color NormalFlowColor = Color.Green;
        public static readonly Color ErrorFlowColor = Color.Red;
        public static readonly Pen NormalPen = new(NormalFlowColor);
        public static readonly Pen ErrorPen = new(ErrorFlowColor);
        public static readonly SolidBrush NormalBrush = new(NormalFlowColor);
        public static readonly SolidBrush ErrorBrush = new(ErrorFlowColor);
        private LinkMode _LinkMode;
        /// <summary>
        /// Created on the worker thread in PerformReverseEngineer and read from the UI thread to
        /// cancel, so it may still be null when the progress dialog closes.
        /// </summary>
        private Model2ReverseEngineer _ModelReverseEngineer;
        private delegate void InitReverseEngineerDelegate();
        private Thread _ReverseEngineerThread;

        private IOutputWindow _OutputWindow;
        /// <summary>
        /// Output window category shared by the clear, write and activate calls, read once when the
        /// view is constructed.
        /// </summary>
        private string _OutputCategory = Localization.Localizable.Strings.ReverseEngineer1;


        /// <summary>
        /// These three fields carry the dialog's choices to the worker thread and must be assigned
        /// before the thread starts.
        /// </summary>
        private DatabaseInfo _ReDBInfo;
        private DataModelDocumentBase _ReModel;
        private TableInfoList _ReSelectedTables;

        private FormDatamodelProgress _ProgressForm;

        /// <summary>
        /// Each assignment redraws the diagram, even when the value is unchanged.
        /// </summary>
        public ViewMode ViewLevel
        {
            get => _ViewLevel;

            set
            {
                _ViewLevel = value;
                DiagramDocument.RefreshDiagram();
            }
        }

        public bool ShowDataTypes { get; set; }
        public bool IsDimDataModel { get; set; }

        /// <summary>
        /// Order matters: AssignDocument must create Document before it is cast to get DefaultView
        /// and the replacement handler. RefreshLinkMode runs last so AllowMove and AllowLink match
        /// the initial None link mode, which allows moving and forbids linking.
        /// </summary>
        public DiagramViewDataModelBase()
        {
            InitializeComponent();
            AssignDocument();
            ((GoDocument)Document as DiagramDocumentBase).DefaultView = this;
            this.ReplaceMouseTool(typeof(GoToolLinkingNew), new DataModelLinkingTool(this));
            this.ReplaceMouseTool(typeof(GoToolDragging), new DatamodelFlowDraggingTool(this));

            ((DiagramDocumentDataModelBase)Document).FlowDocumentReplaced += DiagramViewDataModel2_FlowDocumentReplaced;
            ObjectDoubleClicked += DiagramViewDataModel_ObjectDoubleClicked;
            BackgroundSingleClicked += DiagramViewDataModel2_BackgroundSingleClicked;
            RefreshLinkMode();
        }

        /// <summary>
        /// Virtual and called from the base constructor, so an override runs before any derived
        /// constructor body and can't rely on fields set there.
        /// </summary>
        protected virtual void AssignDocument()
        {
            Document = new DiagramDocumentDataModelBase();
            // Default set: all six entity types listed here are accepted.
            EntityTypesAllowed = new[]
            {
                DataModelEntityType.Table,
                DataModelEntityType.Dimension,
                DataModelEntityType.UserDefined,
                DataModelEntityType.Computed,
                DataModelEntityType.SourceQuery,
                DataModelEntityType.Fact
            };
        }

        internal DiagramViewDataModelBase(DiagramDocumentDataModelBase document) : this()
        {
            
            // this() runs first, so the document from AssignDocument has already received
            // DefaultView and the replacement handler; both are moved to the one passed in.
            ((DiagramDocumentDataModelBase)Document).FlowDocumentReplaced -= DiagramViewDataModel2_FlowDocumentReplaced;
            Document = document;
            ((GoDocument)Document as DiagramDocumentBase).DefaultView = this;
            ((DiagramDocumentDataModelBase)Document).FlowDocumentReplaced += DiagramViewDataModel2_FlowDocumentReplaced;
        }

        /// <summary>
        /// Null when Document is not a DiagramDocumentDataModelBase.
        /// </summary>
        internal DiagramDocumentDataModelBase DataModel => Document as DiagramDocumentDataModelBase;

        public LinkMode LinkModeDefault { get; set; }

        /// <summary>
        /// Subscribed per flow document in DiagramViewDataModel2_FlowDocumentReplaced, so undo/redo
        /// stack changes are forwarded as this view's own event.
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
        /// A link with no GoTreeNode at either end joins two entity nodes and becomes a
        /// relationship; any link touching a tree node stays an ordinary flow link handled by the
        /// base.
        /// </summary>
        protected override void OnFlowLinkCreated(IGoLink goLink)
        {
            if (_Suspend) return;

            if (goLink.FromNode is not GoTreeNode && goLink.ToNode is not GoTreeNode)
            {
                OnRelationshipLinkCreated(goLink);
                return;
            }

            base.OnFlowLinkCreated(goLink);
        }
        /// <summary>
        /// Base drop handling runs first; a single TableInfo payload is then placed in this view,
        /// and both exception types end in the same error box.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            try
            {
                if (e.Data.GetDataPresent(typeof(TableInfo)))
                {
                    ProcessTableInfoDrop(e);
                }
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Handles a DatabaseTableInfoList payload; other payloads and empty lists are ignored.
        /// </summary>
        protected override void ProcessTableInfoDragDrop(DragEventArgs e)
        {
            try
            {
                if (!e.Data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
                {
                    return;
                }

                var point = GetAbsolutePoint(e);
                var tableList = (DatabaseTableInfoList)e.Data.GetData("Selmerel.Core.DatabaseTableInfoList");

                if (tableList.Count == 0)
                {
                    return;
                }

                // Only the first dropped table is compared with existing table entities, by name
                // and schema. If it exists and the user answers anything but Yes, the whole list
                // is discarded.
                var existingTable = ((FlowDocument)DataModel.FlowDocument).Actions.FirstOrDefault(o =>
                    o.ItemData is DataModelItemDataEntityTable entityTable && entityTable.Name == tableList[0].Name &&
                    entityTable.TableInfo?.Schema == tableList[0].Schema);

                if (existingTable != null)
                {
                    var form = new RefereshEntityControl(tableList);
                    if (form.ShowDialog() != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // The view named "Default" maps to an empty subject area; any other view name is
                // used as given, so a view named "Sales" gives subject area "Sales".
                var subjectArea = Name == "Default" ? string.Empty : Name;

                this.DataModel.FlowDocument.AddTables(tableList.DbInfo, tableList, subjectArea, point);
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(this, exception);
            }
        }

        /// <summary>
        /// Skips this class's override and uses the base drop handling directly, then refreshes the
        /// virtual model browser tree when that docked window is present.
        /// </summary>
        protected void ProcessTableInfoDragDropBase(DragEventArgs e)
        {
            base.ProcessTableInfoDragDrop(e);

            var control = IdeManager.Instance.GetDockableWindowInnerControl("VirtualModelBrowser") as
                VirtualModelBrowserControl;
            control?.RefreshTree();
        }

        /// <summary>
        /// Adds an action that already exists in the document to this view, keyed by the view's
        /// Name, at the drop point; a table already in the view is left where it is.
        /// </summary>
        private void ProcessTableInfoDrop(DragEventArgs e)
        {
            try
            {
                var point = GetAbsolutePoint(e);
                var tableInfo = (TableInfo)e.Data.GetData(typeof(TableInfo));

                if (DataModel.FlowDocument.Views[Name].Actions.Contains(tableInfo.Name))
                {
                    return;
                }

                var viewInfo = new ActionViewInfo()
                {
                    Name = tableInfo.Name,
                    
                    BoundsInfo = new NodeBoundsInfo
                    {
                        NormalBounds = new NodeBounds
                        {
                            X = point.X,
                            Y = point.Y,
                        }
                    },
                    IsVisible = true
                };

                DataModel.FlowDocument.AddToView(new[] { viewInfo }, Name, false);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }


        public DataModel2Link SelectedLink
        {
            get
            {
                // When the primary selection is a link's text label, the label's parent link is
                // returned; when the selection is neither, the result is null.
                return Selection.Primary is GoText ? Selection.Primary.Parent as DataModel2Link : Selection.Primary as DataModel2Link;
            }
        }

        public LinkMode LinkMode
        {
            get
            {
                return _LinkMode;
            }

            // Order: cursor first, then move and link permissions, then a redraw so links reflect
            // the new mode.
            set
            {
                _LinkMode = value;
                ChangeCursor();

                RefreshLinkMode();

                DiagramDocument.RefreshDiagram();
            }
        }

        /// <summary>
        /// A LinkMode value outside these three cases leaves the current cursor unchanged.
        /// </summary>
        private void ChangeCursor()
        {
            switch (LinkMode)
            {
                case LinkMode.None:
                    DefaultCursor = Cursors.Default;
                    break;
                case LinkMode.Containment:
                    DefaultCursor = IconManager.GetCursor(Localization.Localizable.Images.Link16);
                    break;
                case LinkMode.Reference:
                    DefaultCursor = IconManager.GetCursor(Localization.Localizable.Images.RLink16);
                    break;
            }
        }

        private void RefreshLinkMode()
        {
            // Moving and linking are mutually exclusive: any mode other than None turns linking on
            // and moving off.
            AllowMove = LinkMode is LinkMode.None;
            AllowLink = LinkMode is not LinkMode.None;
        }

        /// <summary>
        /// The drawn link is only a gesture. The from node becomes the parent and the to node the
        /// child, the cardinality is ManyToOne, and containment mode gives a Parent relationship
        /// while any other mode gives Referenced. The relationship is then completed in the field
        /// editor.
        /// </summary>
        protected virtual void OnRelationshipLinkCreated(IGoLink goLink)
        {
            try
            {
                if (_Suspend) return;

                var fromFlowNode = (IFlowNode)goLink.FromNode.GoObject.TopLevelObject;
                var toFlowNode = (IFlowNode)goLink.ToNode.GoObject.TopLevelObject;

                var relationshipType = LinkMode == LinkMode.Containment ? RelationshipType.Parent : RelationshipType.Referenced;

                // The temporary link is removed so the diagram shows only what the document holds
                // once the relationship is committed.
                DiagramDocument.Remove(goLink.GoObject);

                var relationship = new FlowDocumentItemRelationship
                {
                    ParentActionName = fromFlowNode.Item.Name,
                    ParentAlias = fromFlowNode.Item.Name,
                    ChildActionName = toFlowNode.Item.Name,
                    ChildAlias = DataModelHelper.GetChildAlias(fromFlowNode.Item.Name, toFlowNode.Item.Name),
                    RelationshipType = relationshipType,
                    Cardinality = RelationshipCardinality.ManyToOne
                };

                var toLayout = (DataModel.FlowDocument.Actions[toFlowNode.Item.Name]?.ItemData as IHasLayout)?.Layout;
                var fromLayout = (DataModel.FlowDocument.Actions[fromFlowNode.Item.Name]?.ItemData as IHasLayout)?.Layout;

                if (fromLayout != null && toLayout != null)
                {
                    // Primary keys are sorted first, and OrderByDescending is stable, so the
                    // remaining fields keep their layout order.
                    var primaryKeyFields = fromLayout.Fields
                        .ToArray()
                        .ToList()
                        .OrderByDescending(o => o.IsPrimaryKey);

                    // Picks the first candidate that the child also has by name, then stops, so at
                    // most one element pair is proposed. Example: parent fields Id (PK) and Name,
                    // child fields Name and Id, gives Id to Id; if the child lacked Id, Name to
                    // Name would be chosen.
                    foreach (var pkField in primaryKeyFields)
                    {
                        if (!toLayout.Fields.Contains(pkField.Name)) continue;

                        var parentElementName = pkField.Name;
                        var childElementName = toLayout.Fields[parentElementName, false]?.Name;

                        relationship.Elements.Add(new FlowDocumentRelationshipElement
                        {
                            ChildElement = childElementName,
                            ParentElement = parentElementName,
                            ChildDbColumnName = (toLayout.Fields[parentElementName, false] as DbLayoutField)?.ColumnName,
                            ParentDbColumnName = (pkField as DbLayoutField)?.ColumnName,
                        });

                        break;
                    }
                }

                // Overwrites the provisional ParentAlias and sets the constraint name to the same
                // value, derived from the parent name and the chosen element pairs.
                relationship.ConstraintName = relationship.ParentAlias = DataModelHelper.GetParentAlias(DataModel.FlowDocument.DbDataModel, fromFlowNode.Item.Name, GetRelationshipFields(relationship.Elements));

                OpenRelationshipEditor(relationship);
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(this, exception);
            }
        }

        /// <summary>
        /// Maps each element to a parent/child name pair for alias generation; no elements give an
        /// empty list.
        /// </summary>
        protected List<IDbRelationshipField> GetRelationshipFields(FlowdocumentRelationshipElementList elements)
        {
            var fields = new List<IDbRelationshipField>();

            elements.ForEach(o =>
            {
                fields.Add(new CPRelationshipField()
                {
                    ParentElementName = o.ParentElementName,
                    ChildElementName = o.ChildElementName
                });
            });

            return fields;

        }

        protected virtual void OpenRelationshipEditor(FlowDocumentItemRelationship relationship)
        {
            var form =
                new FormRelationshipFieldEditor((DataModelDocument)DataModel.FlowDocument, relationship)
                {
                    StartPosition =
                        FormStartPosition.CenterParent
                };

            // Only OK commits; the form's Modified flag is passed along with the relationship it
            // edited.
            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            ((DataModelDocument)DataModel.FlowDocument).ModifyRelationship(relationship, form.Modified, true);

        }

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.Gray;
            ResumeLayout(false);
        }

        /// <summary>
        /// Wrapped in one transaction so the force-directed layout is undone as a single named
        /// step; bounds-changed notifications follow so listeners see the new node positions.
        /// </summary>
        public override void AutoLayout()
        {
            var layout = new GoLayoutForceDirected
            {
                SetsPortSpots = true,
                Document = Document
            };

            layout.Document.StartTransaction();
            layout.PerformLayout();
            layout.Document.FinishTransaction(Localization.Localizable.Strings.ForceDirectedLayout);
            RaiseBoundsChangedForAllNodes();
        }

        /// <summary>
        /// Passes null when no link is selected. The overload taking a relationship has an empty
        /// body here, so any effect comes from overrides.
        /// </summary>
        internal virtual void EditRelationship()
        {
            EditRelationship(SelectedLink?.RelationshipConnector);
        }
        internal virtual void EditRelationship(FlowDocumentItemRelationship relationship)
        {

        }

        /// <summary>
        /// Runs each time the flow document is replaced, hooking the new document's undo manager.
        /// </summary>
        private void DiagramViewDataModel2_FlowDocumentReplaced(object sender, EventArgs e)
        {
            FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
        }

        private void DiagramViewDataModel_ObjectDoubleClicked(object sender, GoObjectEventArgs e)
        {
            try
            {
                // Only left-button double-clicks on a relationship link open the editor; other
                // objects are ignored.
                if ((e.Buttons & MouseButtons.Left) != MouseButtons.Left) return;
                if ((e.GoObject.TopLevelObject is not DataModel2Link linkObj)) return;

                EditRelationship(linkObj.RelationshipConnector);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        protected override void OnKeyDown(KeyEventArgs evt)
        {
            // Base key handling runs first; F2 renames a selected tree node and Escape leaves link
            // mode.
            base.OnKeyDown(evt);
            if (evt.KeyValue == (int)Keys.F2 && Selection != null && Selection.Primary is FlowTreeNode)
            {
                ((FlowTreeNode)Selection.Primary).Rename(this);
            }

            if (evt.KeyValue == (int)Keys.Escape)
            {
                DisableLinkMode();
            }
        }

        /// <summary>
        /// Clicking empty background cancels containment or reference linking; the same rule as
        /// DisableLinkMode.
        /// </summary>
        private void DiagramViewDataModel2_BackgroundSingleClicked(object sender, GoInputEventArgs e)
        {
            if ((LinkMode == LinkMode.Containment) || (LinkMode == LinkMode.Reference))
                LinkMode = LinkMode.None;
        }

        private void DisableLinkMode()
        {
            if ((LinkMode == LinkMode.Containment) || (LinkMode == LinkMode.Reference))
                LinkMode = LinkMode.None;
        }

        /// <summary>
        /// Flow: the selection dialog, the duplicate check that may re-show it, then the worker
        /// thread and a modal progress form. The dialog's choices are copied into fields because
        /// the worker thread reads them.
        /// </summary>
        public void ReverseEngineerDataModel(bool selectAllByDefault, bool isDimModel = false)
        {
            try
            {
                _OutputWindow = IdeManager.Instance.OutputWindow;

                var form = new FormReverseEngineering(DataModel.FlowDocument)
                {
                    SelectedByDefault = selectAllByDefault,
                    StartPosition = FormStartPosition.CenterParent
                };

                form.ShowDialog(this);

                // Runs before the OK check; it returns at once on Cancel, and may re-show the
                // dialog until the user confirms overwriting existing tables.
                CheckIfEntityExists(form, form.Model.Actions);

                if (form.DialogResult != DialogResult.OK) return;

                _ReDBInfo = form.DbInfo;
                _ReModel = form.Model;
                _ReSelectedTables = form.SelectedTables;
                
                var modelBrowser = IdeManager.Instance.GetDockableWindowInnerControl("DatamodelBrowser") as ModelBrowserBaseControl;
                if (modelBrowser != null)
                {
                    if (modelBrowser.CurrentDocument != null)
                    {
                        // The browser's current document is pointed at the chosen database before
                        // the work starts.
                        modelBrowser.CurrentDocument.DataModelDocument.DbInfo = _ReDBInfo;
                    }

                    modelBrowser.SetConnectionText();
                }


                IdeManager.Instance.ActivateDockableWindow("LineageBuilder", false);
                _OutputWindow?.MakeActive(_OutputCategory);

                _ReverseEngineerThread = new Thread(PerformReverseEngineer);
                _ReverseEngineerThread.Start();

                // The worker is already running here; with no tables selected, no progress form is
                // shown and no auto layout follows.
                if (form.SelectedTables.Count == 0) return;
                

                _ProgressForm = new FormDatamodelProgress
                {
                    Text = Localization.Localizable.Strings.ReverseEngineerProgress
                };

                _ProgressForm.ShowDialog(this);


                // The worker's SetDone closes the dialog; OK lays out the diagram and switches to
                // the Default subject area, while any other result cancels the reverse engineer.
                if (_ProgressForm.DialogResult == DialogResult.OK)
                {
                    AutoLayout();
                    ((DocumentWindowDataModelBase)IdeManager.Instance.SelectedDocument).SetSelectedSubjetArea("Default");
                }
                else
                {
                    _ModelReverseEngineer?.Cancel();
                }
            }
            catch (Exception e)
            {
                InfoBox.ShowError(this, e);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Progress messages are forwarded only while ReverseEngineer
        /// runs, and new entities start at the empty origin point.
        /// </summary>
        private void PerformReverseEngineer()
        {
            try
            {
                _OutputWindow?.Clear(_OutputCategory);

                _ModelReverseEngineer = new Model2ReverseEngineer(_ReDBInfo, _ReModel, null);
                _ModelReverseEngineer.Progress += WriteOutput;

                _ModelReverseEngineer.ReverseEngineer(_ReSelectedTables, PointF.Empty);

                _ModelReverseEngineer.Progress -= WriteOutput;

                // Signals the modal progress form; without this call ReverseEngineerDataModel
                // would stay blocked in ShowDialog.
                _ProgressForm?.SetDone();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(this, e);

                // Cancels and still signals done, so a failure also releases the progress form.
                _ModelReverseEngineer?.Cancel();
                _ProgressForm?.SetDone();
            }
        }


        /// <summary>
        /// Finds selected tables that already exist as entities with the same name and schema. Yes
        /// keeps the selection; otherwise the selection dialog is shown again and the check repeats
        /// until there is no clash, a Yes, or Cancel.
        /// </summary>
        public void CheckIfEntityExists(FormReverseEngineering form, FlowDocumentActionList actions)
        {
            if (form.DialogResult == DialogResult.Cancel) return;
            var existingTables = form.SelectedTables
                .Where(o => actions.Any(a => a.ItemData is IHasDbLayout dbLayout && dbLayout.TableInfo?.Name == o.Name && dbLayout.TableInfo?.Schema == o.Schema))
                .ToList();

            // Example: selecting dbo.Customer and dbo.Order when only dbo.Customer exists lists
            // one table for confirmation.
            if (existingTables.Count <= 0) return;

            var existingTableList = new TableInfoList();
            existingTableList.AddRange(existingTables);
            var controlForm = new RefereshEntityControl(existingTableList);

            if (controlForm.ShowDialog() == DialogResult.Yes)
            {
                return;
            }
            form.ShowDialog(this);
            CheckIfEntityExists(form, actions);
        }
        /// <summary>
        /// Messages are dropped while no progress form exists or after it was cancelled; otherwise
        /// each one goes to both the output window and the progress label.
        /// </summary>
        private void WriteOutput(ReverseEngineerEventArgs args)
        {
            if (_ProgressForm == null || _ProgressForm.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            _OutputWindow?.Add(_OutputCategory, args.Message, TraceSeverity.Info);
            _ProgressForm.SetLoadingText(args.Message);
        }
    }
}
