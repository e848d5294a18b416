/*
 * Shows one of four side panels (data model properties, entity, relationship, field) inside a
 * scroll viewer, following whichever document window the IDE selects. When the selection becomes a
 * DocumentWindowDataModelGeneralWpf, the window and its document are passed to every registered
 * panel. The panel for the window's current view type is then shown, and later view-type changes
 * from that window switch panels. Any other selection hides the dockable properties window and
 * shows no panel. As a document observer it also reacts to transactions and falls back to the
 * properties panel after removals. _activeControl is shared state that both GetActiveControl and
 * ChangeDisplayedControl write.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ContentAlignment = System.Drawing.ContentAlignment;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI
{
    public class DataModelSideViewControl : BaseUserControlWPF, IDocumentObserver
    {
        private DataModelDocument _document;
        private DocumentWindowDataModelGeneralWpf _currentDataModelWindow;

        /// <summary>
        /// Panel currently placed in the scroll viewer; null when the view type is None.
        /// </summary>
        private IDataModelSideViewControl _activeControl;

        private readonly DataModelPropertiesSideControl _dataModelPropertiesSideControl
            = new DataModelPropertiesSideControl();

        private readonly DataModelEntitySideControl _dataModelEntitySideControl
            = new DataModelEntitySideControl();

        private readonly DataModelRelationshipSideControl _dataModelRelationshipSideControl
            = new DataModelRelationshipSideControl();

        private readonly DataModelFieldSideControl _dataModelFieldSideControl
            = new DataModelFieldSideControl();

        /// <summary>
        /// Host for the active panel; ChangeDisplayedControl swaps its Content, and scroll bars
        /// appear only when a panel outgrows the side area.
        /// </summary>
        private readonly ScrollViewer _scrollViewer = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        };

        /// <summary>
        /// Gets or sets a collection of string keys and <see cref="IDataModelSideViewControl"/> values
        /// </summary>
        /// <remarks>
        ///The keys are controls' display names, which are currently <see cref="DataModelSideViewType"/>'s description attributes
        ///</remarks>
        private Dictionary<string, IDataModelSideViewControl> Controls { get; set; }
            = new Dictionary<string, IDataModelSideViewControl>();

        /// <summary>
        ///Gets or sets the document which is currently open
        ///</summary>
        /// <value>Document object which is opened in the application currently </value>
        public DataModelDocument Document
        {
            get => _document;
            set
            {
                _document = value;

                // Registers this control so DocumentModified runs for the new document's
                // transactions; this happens on every assignment, and both the selection handler
                // and the instance-change handler assign it.
                _document.AddObserver(this);

                // Each non-null panel receives the same document, so all four stay bound to it and
                // not only the visible one.
                foreach (var control in Controls.Values.Where(ctrl => ctrl != null))
                {
                    control.Document = value;
                }
            }
        }

        /// <summary>
        ///Gets or sets the current window instance, which is currently in view.
        ///Likewise, it happens to be the documentWindow (aka DataFlow or DataModel canvas) which has the IDE focus.
        ///</summary>
        /// <value>Window instance representing the DataFlow canvas that's currently in view.</value>
        private  DocumentWindowDataModelGeneralWpf CurrentDataModelWindow
        {
            get => _currentDataModelWindow;
            set
            {
                _currentDataModelWindow = value;

                if (_currentDataModelWindow != null)
                {
                    // Removing before adding leaves exactly one subscription from this control,
                    // even when the same window is assigned again.
                    _currentDataModelWindow.CurrentInstanceChanged -= CurrentDataModelWindowCurrentInstanceChanged;
                    _currentDataModelWindow.CurrentInstanceChanged += CurrentDataModelWindowCurrentInstanceChanged;
                }

                // Every panel is given the window, the same way the Document setter hands out the
                // document.
                foreach (var value1 in Controls.Values)
                {
                    if (value1 == null) continue;
                    var control = value1;
                    control.CurrentDocumentWindow = value;
                }
            }
        }
        
        public DataModelSideViewControl()
        {
            // Init fills Controls before any selection event can reach the setters that iterate
            // it.
            Init();

            IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;

            Content = _scrollViewer;
        }
        
        private void HideAllControls()
        {
            foreach (var control in Controls.Values)
            {
                (control as BaseUserControlWPF)?.Hide();
            }
        }

        /// <summary>
        /// Runs on each IDE selection change. The view-type handler is first detached from the
        /// previous window so that only the newly selected window can switch panels. For a data
        /// model window it is attached again at the end, after the initial ShowView.
        /// </summary>
        private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (CurrentDataModelWindow != null)
            {
                CurrentDataModelWindow.SideControlViewTypeChanged -= CurrentDataModelWindow_SideControlViewTypeChanged;
            }

            if (IdeManager.Instance.SelectedDocument is DocumentWindowDataModelGeneralWpf currentDataModelWindow)
            {
                CurrentDataModelWindow = currentDataModelWindow;
                
                // The window is set before the document, so panels already hold the new window
                // when the document reaches them.
                Document = CurrentDataModelWindow.DataModelDocument;
                
                ShowView(CurrentDataModelWindow.CurrentSideControlViewType);
                
                DockWindows.Activate("DataModelProperties");

                CurrentDataModelWindow.SideControlViewTypeChanged += CurrentDataModelWindow_SideControlViewTypeChanged;
            }
            else
            {
                // For any other selection, including none, the dockable properties window is
                // hidden and the None view leaves the viewer empty.
                IdeManager.Instance.HideDockableWindow("DataModelProperties");
                
                ShowView(DataModelSideViewType.None);
            }
        }

        /// <summary>
        /// Fires when the bound window switches instance; the panels are rebound to whatever
        /// DataModelDocument the window now holds.
        /// </summary>
        private void CurrentDataModelWindowCurrentInstanceChanged(object sender, EventArgs e)
        {
            if (CurrentDataModelWindow != null)
            {
                Document = CurrentDataModelWindow.DataModelDocument;
            }
        }

        private void CurrentDataModelWindow_SideControlViewTypeChanged(object sender,
            DataModelSideControlViewTypeEventArg e)
        {
            ShowView(e.SideControlViewType);
        }
        
        private void ShowView(DataModelSideViewType viewType)
        {
            // When InvokeRequired is true, the call is re-issued synchronously through the
            // Dispatcher and this invocation returns, so the rest of the body runs once, inside
            // that dispatched call.
            if (InvokeRequired)
            {
                Dispatcher.Invoke(() => ShowView(viewType));
                return;
            }

            var viewName    = EnumProcessor.GetDescription(typeof(DataModelSideViewType), viewType);
            // GetActiveControl already stores the chosen panel in _activeControl before
            // ChangeDisplayedControl runs.
            var control     = GetActiveControl(viewType);

            ChangeDisplayedControl(control);
        }

        /// <summary>
        /// Hides whatever _activeControl holds on entry, then stores, shows and places the given
        /// panel in the scroll viewer. A null control leaves the viewer empty, and only this
        /// control's visibility changes.
        /// </summary>
        private void ChangeDisplayedControl(IDataModelSideViewControl control)
        {
            HideView();

            _activeControl = control;
            (_activeControl as BaseUserControlWPF)?.Show();

            _scrollViewer.Content = _activeControl;

            ShowView();
        }

        private void ShowView()
        {
            _activeControl?.SetAndShow();
            Visible = true;
        }

        /// <summary>
        /// Visibility goes false first; HideActiveControl then hides the panel and calls Show on
        /// this control itself.
        /// </summary>
        private void HideView()
        {
            Visible  = false;
            HideActiveControl();
        }

        /// <summary>
        /// Looks a panel up by its description key; a name not in Controls does nothing.
        /// </summary>
        private void ShowSideViewControl(string name)
        {
            if (Controls.TryGetValue(name, out IDataModelSideViewControl control))
            {
                control.SetAndShow();
            }
        }

        /// <summary>
        /// Maps a view type to its panel and, as a side effect, records it in _activeControl. None
        /// yields null, and any value outside the five handled cases throws
        /// ArgumentOutOfRangeException; for example, Field selects _dataModelFieldSideControl.
        /// </summary>
        private IDataModelSideViewControl GetActiveControl(DataModelSideViewType viewType)
        {
            switch (viewType)
            {
                case DataModelSideViewType.None:
                    _activeControl = null;
                    break;
                case DataModelSideViewType.DataModel:
                    _activeControl = _dataModelPropertiesSideControl;
                    break;
                case DataModelSideViewType.Entity:
                    _activeControl = _dataModelEntitySideControl;
                    break;
                case DataModelSideViewType.Field:
                    _activeControl = _dataModelFieldSideControl;
                    break;
                case DataModelSideViewType.Relationship:
                    _activeControl = _dataModelRelationshipSideControl;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("viewType", $"Unhandled viewType: {viewType}");
            }

            return _activeControl;
        }

        private void HideActiveControl()
        {
            (_activeControl as BaseUserControlWPF)?.Hide();
            Show();
        }

        /// <summary>
        /// Keys are enum descriptions, so two view types sharing a description would make
        /// Dictionary.Add throw ArgumentException during construction. None gets no entry, and all
        /// panels start hidden.
        /// </summary>
        private void Init()
        {
            var controlKey = EnumProcessor.GetDescription(typeof(DataModelSideViewType),
                DataModelSideViewType.DataModel);
            Controls.Add(controlKey, _dataModelPropertiesSideControl);

            controlKey = EnumProcessor.GetDescription(typeof(DataModelSideViewType), DataModelSideViewType.Entity);
            Controls.Add(controlKey, _dataModelEntitySideControl);

            controlKey = EnumProcessor.GetDescription(typeof(DataModelSideViewType), DataModelSideViewType.Relationship);
            Controls.Add(controlKey, _dataModelRelationshipSideControl);

            controlKey = EnumProcessor.GetDescription(typeof(DataModelSideViewType), DataModelSideViewType.Field);
            Controls.Add(controlKey, _dataModelFieldSideControl);

            HideAllControls();
        }

        /// <summary>
        /// False only while DocumentModified runs; the finally block restores it even if handling
        /// throws.
        /// </summary>
        private bool _isObserving = true;
        public bool IsObserving => _isObserving;

        public void DocumentModified(DocumentTransactionBase transaction)
        {
            try
            {
                _isObserving = false;

                // Every transaction delivered here must be a FlowDocumentTransaction, or the cast
                // throws InvalidCastException.
                var members = ((FlowDocumentTransaction)transaction).Items;
                // Any removal item, or a transaction described with the remove-elements text,
                // returns the display to the data model properties panel, whichever panel was
                // open.
                if (members.Any(item => item.ActionType == TransactionActionType.Remove)
                    || transaction.Description == Localizable.Strings.RemoveElements)
                {
                    ChangeDisplayedControl(_dataModelPropertiesSideControl);
                }

                // The active panel is refreshed after every transaction; when the switch above
                // happened, SetAndShow has already run once for the properties panel and runs
                // again here.
                _activeControl?.SetAndShow();

                return;
            }
            finally
            {
                _isObserving = true;
            }

        }

    }
    
}
