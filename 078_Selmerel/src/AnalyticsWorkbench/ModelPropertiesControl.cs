/*
 * Side panel for the analytics workbench. It shows an editor for the document's current model,
 * plus a selection strip with dataset and dependent-variable combo boxes, and turns edits into
 * document changes. As a document observer it redraws through SetAndShow and RefreshView when
 * transactions arrive. Edits are found by polling: every 100 ms the model's XML is compared with a
 * snapshot taken when CurrentModel was last assigned, and any difference is sent to the document.
 * Combo selections push layout or source changes. Two flags stop refreshes and repopulation from
 * being taken as user choices.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.VisualizationDashboard;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.AnalyticsWorkbench
{   
	public class ModelPropertiesControl : BaseUserControlWPF, IDocumentObserver
	{
		private AnalyticsDocument _document;

		/// <summary>
		/// Floor for the panel width; at or below it every child gets exactly this width.
		/// </summary>
		private const int MinimumWidth = 360;
		private const int MinimumMargin = 30;
		private const int GapWidth = 18;

		/// <summary>
		/// Set while a dropdown refills its combo or a resize is handled, so selection events
		/// raised by clearing and refilling items are ignored.
		/// </summary>
		private bool _isChangingProgrammatically;
		/// <summary>
		/// True only during RefreshView; both combo selection handlers return early while it is
		/// set.
		/// </summary>
		private bool _isModifiedByRefresh;

		/// <summary>
		/// Cleared while DocumentModified handles a transaction and restored in its finally block.
		/// </summary>
		public bool IsObserving { get; private set; } = true;
		private FlowItemDataBase _currentModel;

		private IContainer components;
		private BaseDataFlowItemEditorControlWPF ItemDataControl;
		private SelectionControlWPF SelectionControl;
		private DockPanel PanelContainer;

		public ModelPropertiesControl()
		{
			InitializeComponent();
			InitializeTimer();

			// The combos are created in InitializeComponent, so their events can only be hooked
			// after it runs.
			SizeChanged += ModelPropertiesControl_SizeChanged;
			SelectionControl.enumComboBoxDependentVariable.SelectionChanged += EnumComboBoxDependentVariable_SelectedValueChanged;
            SelectionControl.enumComboBoxDependentVariable.DropDownOpened += EnumComboBoxDependentVariable_DropDown;
            SelectionControl.currentDatasetComboBox.SelectionChanged += EnumComboBoxDataset_SelectedValueChanged;
            SelectionControl.currentDatasetComboBox.DropDownOpened += CurrentDatasetComboBox_DropDown;
			SelectionControl.currentDatasetComboBox.DropDownClosed += currentDatasetComboBox_DropDownClosed;
    	}

		private void InitializeComponent()
		{
			components = new Container();
			ItemDataControl = new BaseDataFlowItemEditorControlWPF();
			SelectionControl = new SelectionControlWPF();
			PanelContainer = new DockPanel();

			SelectionControl.TabIndex = 1;
			ItemDataControl.TabIndex = 2;
			TabIndex = 0;

			DockPanel.SetDock(SelectionControl, Dock.Top);
		}

		private void InitializeTimer()
		{
            Timer.Start();
            Timer.Interval = TimeSpan.FromMilliseconds(100);
            Timer.Tick += TimerTick;
        }

		private void TimerTick(object sender, EventArgs e)
		{
            ChangeProperties();
        }

		public AnalyticsDocument Document
		{
			get => _document;
			// Moves the event and observer subscriptions from the old document to the new one.
			// Assigning null unsubscribes from the current document and returns without changing
			// the stored reference.
			set
			{
				if (_document != null)
				{
					_document.CurrentItemSelectionChanged -= Document_CurrentItemSelectionChanged;
					_document.CurrentCardLoaded -= Document_CurrentCardLoaded;
					_document.RemoveObserver(this);
				}

				if (value == null)
				{
					return;
				}

				_document = value;

				_document.AddObserver(this);
				_document.CurrentItemSelectionChanged += Document_CurrentItemSelectionChanged;
				_document.CurrentCardLoaded += Document_CurrentCardLoaded;
			}
		}

		/// <summary>
		/// Redraws only when the document's current model is a different object, or the same object
		/// now serializes differently from the snapshot. Assigning CurrentModel refreshes the card
		/// and snapshot before RefreshView runs.
		/// </summary>
		public void SetAndShow()
		{
			if (Document?.CurrentModel == null || IsModelUnchanged())
			{
				return;
			}

			CurrentModel = Document.CurrentModel;
			RefreshView();

            return;

			bool IsModelUnchanged()
			{
				return Document.CurrentModel == CurrentModel && !HasPropertyChanges();
			}
		}

		public IAnalyticsSideViewControl.AnalyticsSideViewType CurrentAnalyticsSideViewType
		{
			get
			{
				// Visualization and ExplanatoryModel templates get their own side view types; any
				// other template, or no current model, falls back to Model.
				switch (CurrentModel?.TemplateType)
				{
					case FlowActionTemplateType.Visualization:
						return IAnalyticsSideViewControl.AnalyticsSideViewType.Visualization;
					case FlowActionTemplateType.ExplanatoryModel:
						return IAnalyticsSideViewControl.AnalyticsSideViewType.PreAnalyticsTesting;
					default:
						return IAnalyticsSideViewControl.AnalyticsSideViewType.Model;
				}
			}
		}

		private bool HasPropertyChanges()
		{
			// Compares whole XML serializations, so a difference in any serialized member counts
			// as a change.
			return XmlConverter.GetXml(CurrentModel) != XmlConverter.GetXml(PreviousModel);
		}
        /// <summary>
        /// Observer callback for each document transaction. The cast to
        /// AnalyticsDocumentTransaction throws InvalidCastException for other types, outside the
        /// inner catch. Every path, including the early return, passes through finally and sets
        /// IsObserving back to true.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
		{
			try
			{
				if (Document == null)
				{
					return;
				}

				IsObserving = false;
				Document.UpdateDtTm = DateTime.Now;
				var docTransaction = (AnalyticsDocumentTransaction)transaction;

				try
				{
					// Content, layout, format and undo actions re-show the model. The expand and
					// see-less buttons only disable or enable the dataset combo. Other action
					// types are ignored.
					switch (docTransaction.ActionType)
					{
						case AnalyticsActionType.DocumentItemAdded:
						case AnalyticsActionType.PropertyChanged:
						case AnalyticsActionType.LayoutChanged:
						case AnalyticsActionType.ItemMoved:
						case AnalyticsActionType.DocumentCardAdded:
						case AnalyticsActionType.FormatChanged:
						case AnalyticsActionType.Undo:
							SetAndShow();
							break;
						case AnalyticsActionType.ExpandButtonPressed:
							ToggleStateControls(false);
							break;
						case AnalyticsActionType.SeeLessButtonPressed:
							ToggleStateControls(true);
							break;
					}
				}
				catch (TransferException ex)
				{
					// Transfer errors are shown as a validation message instead of propagating.
					InfoBoxWPF.ShowValidation(this, ex.Message);
				}
			}
			finally 
			{
				IsObserving = true;
			}
		}

        private void ToggleStateControls(bool enable)
        {
            SelectionControl.currentDatasetComboBox.IsEnabled = enable;
        }

        private FlowItemDataBase CurrentModel
		{
			get => _currentModel;
			// Each assignment re-reads the card for the model and takes a deep copy by XML
			// serialization; that copy is the baseline HasPropertyChanges compares against.
			set
			{
				_currentModel = value;
				CurrentCard = Document?.GetCardByCurrentModel();
				PreviousModel = XmlConverter.CloneWithXmlSerialization(_currentModel, false);
			}
		}

		private AnalyticsCard CurrentCard { get; set; }

		private BaseLayout CurrentLayout { get; set; }

		private FlowItemDataBase PreviousModel { get; set; }
		private IProjectContext ProjectContext => (IProjectContext)JaldaLinContext.ProjectController?.GetArchive();

		private IHasLayout CurrentModelWithLayout => CurrentModel as IHasLayout;

		protected override void RefreshView()
		{
			if (InvokeRequired)
			{
				// Runs the same method on the UI thread; the off-thread call then returns.
				Dispatcher.Invoke(new RefreshViewDelegate(RefreshView));
				return;
			}

			if (CurrentModel == null || Document == null)
			{
				return;
			}

			_isModifiedByRefresh = true;

			SetEditorControl(CurrentModel.GetTemplateName());

			AssignCardDetailsToControl();
            SelectionControl.Visible = true;

            PopulateDatasetComboBox();
			PopulateDependentVariableComboBox();
			// The dataset combo stays disabled in expanded view, matching what DocumentModified
			// does for the expand and see-less buttons.
			ToggleStateControls(!Document.IsExpandedView);

			_isModifiedByRefresh = false;
		}

		/// <summary>
		/// Lists dataset choices only when the selected IDE document's file exists in the project.
		/// The combo is cleared before the provider check, so a provider that is not a
		/// SharedItemsManager leaves it empty.
		/// </summary>
		private void PopulateDatasetComboBox()
		{
            if (IdeManager.Instance.SelectedDocument?.FileName == null ||
                !JaldaLinContext.ProjectController.FileExists(IdeManager.Instance.SelectedDocument.FileName))
            {
                return;
            }

			SelectionControl.currentDatasetComboBox.Items.Clear();
			
			if (ProjectContext?.AtlSharedItemsProvider is not SharedItemsManager atlProjectItem)
			{
				return;
			}

			// Items are added by relative path, the same key SelectDataset and the dataset handler
			// look up.
			atlProjectItem.AtlItems.Where(item => item.ShowInSourceBrowser)
				.ForEach(AddIf);

			SelectDataset();
		}

		private void AddIf(ISharedItemInfo info)
		{
			if (IsSupportedSource(info))
			{
				SelectionControl.currentDatasetComboBox.Items.Add(info.RelativeFilePath);
			}
		}

		/// <summary>
		/// Exact, case-sensitive match against four source template names.
		/// </summary>
		internal static bool IsSupportedSource(ISharedItemInfo info)
		{
			var templateName = info.ActionTemplateName;
			return templateName == "DelimitedSource" || templateName == "ExcelSource" ||
			       templateName == "DatabaseSource" || templateName == "Dataprep";
		}
		
		/// <summary>
		/// Resizes the selection group first. It fills the dependent combo only when the model's
		/// layout has at least one field, caching that layout for the selection handler.
		/// </summary>
		private void PopulateDependentVariableComboBox()
		{
			SelectionControl.enumComboBoxDependentVariable.Items.Clear();
			SetGroupBoxDimensions();

			if (!IsLayoutDefined())
			{
				return;
			}

			if (CurrentModelWithLayout?.Layout != null)
			{
				CurrentLayout = CurrentModelWithLayout.Layout;
				SetDependentField();
			}
		}
		
		private void SetDependentField()
		{
			if (CurrentModel is INeedsDependentVariable model)
			{
				FillDependentCombo();
				SetDependentField(model);
			}
		}

		private void FillDependentCombo()
		{
			if (CurrentLayout == null)
			{
				return;
			}

			CurrentLayout.Fields.Cast<BaseField>()
				.Where(x => x.IsIncluded)
				.ForEach(x => SelectionControl.enumComboBoxDependentVariable.Items.Add(x.Name));
		}

		private void SetDependentField(INeedsDependentVariable model)
		{
			SelectionControl.enumComboBoxDependentVariable.SelectedItem = model.DependentVariableName;
		}

		private void Document_CurrentItemSelectionChanged(object sender, SmdLayoutRefreshEventArgs e)
		{
		}

		private void Document_CurrentCardLoaded(object sender, SmdLayoutRefreshEventArgs e)
		{
		}

		private void EnumComboBoxDependentVariable_SelectedValueChanged(object sender, EventArgs e)
		{
			// Also returns before any layout is cached, since the index is looked up in
			// CurrentLayout.
			if (_isModifiedByRefresh || _isChangingProgrammatically || CurrentLayout == null)
			{
				return;
			}

			if (string.IsNullOrEmpty(SelectionControl.enumComboBoxDependentVariable.SelectedItem as string))    
			{
				return;
			}

			// The combo lists only included fields, so the name is looked up in the full field
			// list; a name not found becomes 0, the first field.
			var selectedIndex = CurrentLayout.Fields.IndexOf((string)SelectionControl.enumComboBoxDependentVariable.SelectedItem);

			if (selectedIndex < 0)
			{
				selectedIndex = 0;
			}

			ChangeLayout(selectedIndex);
		}
        private void EnumComboBoxDependentVariable_DropDown(object sender, EventArgs e)
        {
			// Refreshes choices just before the list opens; the flag makes the selection change
			// caused by Items.Clear be ignored.
			_isChangingProgrammatically = true;
			PopulateDependentVariableComboBox();
			_isChangingProgrammatically = false;
		}
        private void SelectDataset()
		{
            if (SelectionControl.currentDatasetComboBox.Items.Count > 0)
            {
                if (CurrentCard?.CardDetails?.DataSource != null)
                {
                    // If the card's source is not listed, IndexOf returns -1, which leaves nothing
                    // selected.
                    SelectionControl.currentDatasetComboBox.SelectedIndex =
                        SelectionControl.currentDatasetComboBox.Items.IndexOf(CurrentCard.CardDetails.DataSource);
                }
            }
        }

        private void EnumComboBoxDataset_SelectedValueChanged(object sender, EventArgs e)
		{
            if (_isModifiedByRefresh || CurrentModelWithLayout == null || _isChangingProgrammatically)
            {
                return;
            }

            if (string.IsNullOrEmpty(SelectionControl.currentDatasetComboBox.SelectedItem as string))
            {
                return;
            }

            // Any exception from the lookup is shown and leaves sourceAction null, so nothing
            // below runs.
            FlowDocumentItemAction sourceAction = null;
            try
            {
                sourceAction =
                    ProjectContext?.AtlSharedItemsProvider.GetSharedSourceActionByRelativePath(
                       (string)SelectionControl.currentDatasetComboBox.SelectedItem);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

			// A matching source with a template name and a layout gives the model a new
			// RecordLayout built from that layout's Meta, before the card source is updated.
			if (!string.IsNullOrEmpty(sourceAction?.ActionTemplateName) && sourceAction.ItemData is IHasLayout layoutItem)
            {
            	CurrentModelWithLayout.Layout = new RecordLayout(layoutItem.Layout.Meta);
            	SetSourceData((string)SelectionControl.currentDatasetComboBox.SelectedItem);
			}
		}

		private void CurrentDatasetComboBox_DropDown(object sender, EventArgs e)
		{
			_isChangingProgrammatically = true;
			PopulateDatasetComboBox();
			_isChangingProgrammatically = false;
		}

		private void currentDatasetComboBox_DropDownClosed(object sender, EventArgs e) 
		{
			SelectionControl.currentDatasetComboBox.ToolTip = null;
		}

		private void ModelPropertiesControl_SizeChanged(object sender, EventArgs e)
		{
			// The flag is set during the resize, so a nested SizeChanged caused by the width
			// changes returns early.
			if (_isModifiedByRefresh || _isChangingProgrammatically)
			{
				return;
			}

			_isChangingProgrammatically = true;
			SetLayout();
			_isChangingProgrammatically = false;
		}

		/// <summary>
		/// Example: Width 500 gives an inner layout width of 500 - 30 - 18 = 452 and child widths
		/// of 482; Width 300 sets all three to 360.
		/// </summary>
		private void SetLayout()
		{
			if (Width > MinimumWidth)
			{
				SetLayoutForDockableWindow((int)(Width - MinimumMargin - GapWidth));

				ItemDataControl.Width = (Width - GapWidth);
				SelectionControl.Width = (Width - GapWidth);
			}
			else
			{
				SetLayoutForDockableWindow(MinimumWidth);

				ItemDataControl.Width = (MinimumWidth);
				SelectionControl.Width = (MinimumWidth);
			}
		}

		private void AssignCardDetailsToControl()
		{
			if (ItemDataControl is ISupportsWorkbenchLayout supportingControl)
			{
				supportingControl.CardDetails = CurrentCard?.CardDetails;
			}
		}

		private void SetLayoutForDockableWindow(int width)
		{
			(ItemDataControl as ISupportsWorkbenchLayout)?.SetLayout(width);
			SelectionControl.SetLayout(width);
		}

		private void SetGroupBoxDimensions()
		{
            // Models needing a dependent variable show its label and combo and get a group 40 px
            // taller (135 vs 95, control 140 vs 100).
            if (CurrentModel is INeedsDependentVariable)
            {
                SelectionControl.enumComboBoxDependentVariable.Visibility = Visibility.Visible;
                SelectionControl.labelDependentVariable.Visibility = Visibility.Visible;

				SelectionControl.SelectionControlGroupBox.Height = 135;
				SelectionControl.Height = 140;
			}
			else
			{
                SelectionControl.enumComboBoxDependentVariable.Visibility = Visibility.Collapsed;
                SelectionControl.labelDependentVariable.Visibility = Visibility.Collapsed;

                SelectionControl.SelectionControlGroupBox.Height = 95;
				SelectionControl.Height = 100;
			}
		}
		
		private void InitializeModelControls()
		{
			PanelContainer.Children.Add(ItemDataControl);
			PanelContainer.Children.Add(SelectionControl);
			ItemDataControl.Visible = true;
		}

		/// <summary>
		/// The editor is rebuilt only when its action's template differs: the panel is emptied and
		/// both controls are re-added. Otherwise the same editor just gets the new model. Layout is
		/// recomputed either way.
		/// </summary>
		private void SetEditorControl(string template)
		{
			if (ItemDataControl == null || ItemDataControl.Action.GetTemplateName() != template)
			{
				PanelContainer.Children.Clear();
				ItemDataControl.Action = CurrentModel;
				InitializeModelControls();
			}
			else
			{
				ItemDataControl.Action = CurrentModel;
			}

			SetLayout();
		}
		
		private bool IsLayoutDefined()
		{
			// With no layout-bearing model or no layout, the lifted comparison null > 0 gives
			// false.
			return CurrentModelWithLayout?.Layout?.Fields.Count > 0;
		}
		
		/// <summary>
		/// Runs on each timer tick. The snapshot is not refreshed here; it changes only when
		/// CurrentModel is reassigned, such as by SetAndShow after a later document change. Until
		/// then, each tick that still sees a difference calls the document again.
		/// </summary>
		private void ChangeProperties()
		{
			if (_currentModel == null)
			{
				return;
			}

			var previousModel = PreviousModel;

			if (HasPropertyChanges())
			{
				Document?.ChangeModelProperties(_currentModel, previousModel);
			}
		}
		
		private void ChangeLayout(int index)
		{
			// Needs both a model and its card. References are captured before SetDependentVariable
			// changes the model's index. The change carries the card's field queries and the name
			// of the field at the chosen index.
			if (_currentModel == null || CurrentCard == null)
			{
				return;
			}

			var previousLayout =
				(_currentModel as IHasLayout)?.Layout;

			var currentModel = _currentModel;
			var previousModel = PreviousModel;

			SetDependentVariable(index);
			
			Document?.ChangeDependent(CurrentCard, new AnalyticsLayoutPropertiesChange(currentModel, previousModel, CurrentCard?.CardDetails?.FieldQueries,
				CurrentCard?.CardDetails?.FieldQueries,
				previousLayout?.Fields[index].Name));
		}

		private void SetDependentVariable(int index)
		{
			if (CurrentModel is INeedsDependentVariable model)
			{
				model.DependentVariableIndex = index;
			}
		}

		private void SetSourceData(string sourceName)
		{
			// The change passes null as the first field-query argument and the card's queries as
			// the second, along with the chosen source path.
			var previousModel = PreviousModel;
			
			Document?.UpdateCardSource(CurrentCard,
				new AnalyticsLayoutPropertiesChange(CurrentModel, previousModel, null,
					CurrentCard?.CardDetails?.FieldQueries), sourceName);
		}
	}
}
