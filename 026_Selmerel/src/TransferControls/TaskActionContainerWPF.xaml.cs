/*
 * Hosts the editor for one flow action item: a wizard-style editor panel, a navigation toolbar, an
 * "Editing" combo, and Previous, Next, OK and Cancel buttons. Assigning TaskItem clones the value
 * and builds the editor through CreateTaskDataControl and EditorControlOrchestratorWPF. It places
 * that editor in the panel, rebuilds the toolbars and the title, and records a hash of the item
 * data so that ItemModified can compare against it later. If a new item is assigned while changes
 * are pending, the user can save, discard or cancel; cancel keeps the current item. Wizard events
 * and button clicks are passed on as OkClicked, CancelClicked and CancelledButtonClick. A
 * DispatcherTimer that runs between Loaded and Unloaded refreshes the enabled state of toolbar
 * commands.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.Transfer.Wizards.Wizard_Pages;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.Enums;
using Selmerel.DataTransfer.REST;

namespace Selmerel.TransferControls
{
    public partial class TaskActionContainerWPF : BaseUserControlWPF, ITaskActionContainer
    {
        /// <summary>
        /// Created in FillToolbar only when the item data is not CommandEditRestOpenApi;
        /// SetComboItem tolerates null.
        /// </summary>
        ToolbarTaskContextCombo _combo;
        public TaskActionContainerWPF(DiagramViewFlowBaseWpf view)
            : this()
        {
            DiagramView = view;
        }

        /// <summary>
        /// Started in the Loaded handler and stopped in the Unloaded handler; each tick refreshes
        /// the enabled state of the navigation toolbar links.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Baseline hash taken right after an item's editor is built; while it is null,
        /// ItemModified reports false.
        /// </summary>
        private byte[] _startHash;

        public TaskActionContainerWPF() : base()
        {
            InitializeComponent();

            // In the designer, none of the runtime event wiring is done.
            if (DesignMode)
                return;

            // Stays hidden until AddActionControl has placed an editor or an error label.
            Visible = false;
            _timer.Tick += Timer_Tick;

            Loaded += TaskActionContainerWPF_Loaded;
            Unloaded += TaskActionContainerWPF_Unloaded;
            // The bottom button panel is only shown when wizards are shown as popups.
            if (!JaldaLinContext.Client.ShowWizardAsPopups)
            {
                BottomPanel.Visibility = Visibility.Collapsed;
            }
        }

        private FlowDocumentItemAction _taskItem = null;

        public FlowDocumentItemAction TaskItem
        {
            get => _taskItem;
            set
            {
                // Only an existing, modified item triggers the save prompt; the first assignment
                // always goes through.
                if (_taskItem != null && ItemModified)
                {
                    var result = InfoBoxWPF.ShowYesNoWithCancel(Window.GetWindow(this), Localizable.Messages.ItemHasBeenModified_DoYouWishToSaveChanges.Text, MessageBoxResult.Cancel);
                    if (result == MessageBoxResult.Cancel)
                    {
                        // On Cancel the combo is set back to the current item so it does not show
                        // the rejected choice, and the old item stays.
                        SetComboItem();
                        return;
                    }

                    if (result == MessageBoxResult.Yes)
                    {
                        try
                        {
                            // Yes raises ItemChangedSaveOkClicked so subscribers save the old
                            // item; if they throw, the error is shown and the switch is abandoned.
                            // No falls through and discards the changes.
                            OnItemChangeSaveOkClicked(EventArgs.Empty);
                        }
                        catch (Exception ex)
                        {
                            InfoBoxWPF.ShowError(ex);
                            SetComboItem();
                            return;
                        }
                    }
                }

                if (DiagramView is DiagramViewDataModelVirtualWpf virtualView)
                {
                    // Cleared so that GetHash and the new editor do not pick up cache info left by
                    // the previous item.
                    virtualView.DataModel.FlowDocument.CurrentlyEditingCacheInfo = null;
                }
                // value must not be null: Clone is called on it. The clone is edited, so the
                // caller's object is not edited by the editor.
                _taskItem = value.Clone();
                AddActionControl();

                // Taken after AddActionControl, so any changes the editor makes while being built
                // are part of the baseline.
                _startHash = GetHash();
            }
        }

        public IFlowActionTemplate FixedTemplate { get; set; }

        public bool ItemModified
        {
            get
            {
                if (_startHash == null)
                    return false;
                var endHash = GetHash();
                // True as soon as the current hash differs from the baseline; for example, editing
                // a property and then restoring it gives equal hashes and false.
                return !Common.AreEqualHash(_startHash, endHash);
            }
        }

        public DocumentMetaObject DocumentMetaObject { get; set; }

        public Exception Error { get; set; }

        public string Title { get; set; }

        IFlowItemDataEditorControl ClientControl { get; set; }

        public DiagramViewFlowBaseWpf DiagramView
        {
            get; set;
        }

        private byte[] GetHash()
        {
            if (TaskItem == null)
                return null;
            // In virtual data model views the cached editing info, when present, is hashed instead
            // of the item data; GetHash and the baseline must use the same source for the
            // comparison to hold.
            if (DiagramView is DiagramViewDataModelVirtualWpf view
                && view.DataModel.FlowDocument.CurrentlyEditingCacheInfo != null)
                return Common.ComputeHash(view.DataModel.FlowDocument.CurrentlyEditingCacheInfo);
            return Common.ComputeHash(TaskItem.ItemData);
        }

        private void AddActionControl()
        {

            // Hidden while rebuilding; if there is no item it stays hidden, because the return
            // comes before Visible is set back.
            Visible = false;
            ClearOldControls();
            if (_taskItem == null)
                return;

            // Calling CreateTaskDataControl method 
            var control = CreateTaskDataControl(FixedTemplate ?? _taskItem.ActionTemplate);
            if (control != null)
            {
                // Setting DesignerContext of control object
                if (DiagramView?.FlowDocument != null)
                {
                    // The designer context is looked up by the name of the item data.
                    control.DesignerContext = DiagramView.FlowDocument.GetDesignerContext(TaskItem.ItemData.Name);
                }

                // Setting Action of control object to TaskItem.ItemData
                control.Action = TaskItem.ItemData;
                var extendControl = (Control)control;
                // Calling AddNewControl method 
                AddNewControl(extendControl);
                // Calling EnableDisablePrevNext method 
                EnableDisablePrevNext();
            }
            // if there is an error
            else if (Error != null)
            {
                // Creating a new label with error message content 
                var ex = new Label
                {
                    Content = Error.Message,
                };
                // Calling AddNewControl method 
                AddNewControl(ex);
            }

            // Calling FillToolbar method 
            FillToolbar();
            // Calling SetTitle method 
            SetTitle();
            // Setting Visible property to true
            Visible = true;
        }

        void actionControl_CommandsChanged(object sender, EventArgs e)
        {
            // Calling FillToolbar method 
            FillToolbar();
            // Calling SetTitle method 
            SetTitle();
        }

        private void SetTitle()
        {
            // if TaskItem is null then it will return 
            if (_taskItem == null)
                return;
            // Setting Title to the name of TaskItem
            Title = _taskItem.Name;

            // Example: item name "Load" and editor title "Page 2" give "Load : Page 2"; an empty
            // editor title leaves just "Load".
            if (!string.IsNullOrEmpty(ClientControl?.Title))
            {
                // Setting Title to the concatenation of Title and ClientControl Title property
                Title += " : " + ClientControl.Title;
            }
            // Calling OnTitleChanged with EventArgs.Empty as a parameter
            OnTitleChanged(EventArgs.Empty);
        }

        IFlowItemDataEditorControl CreateTaskDataControl(IFlowActionTemplate taskTemplate)
        {
            // A null template or a template with no editor pages is reported through Error, and
            // null is returned so AddActionControl shows the message.
            var types = taskTemplate?.GetEditorPages();

            if (types == null)
            {
                HandleError(
                    string.Format(
                        Localizable.Strings.EditorPagesAreNotSpecifiedForTemplateTypeP0,
                        taskTemplate));

                return null;
            }
            
            // if the taskTemplate is in ELT and the active document is a datamodel document (DataModel or BigDataManagement model)
            if (taskTemplate.VirtualDataMode &&
                IdeManager.Instance.SelectedDocument is DocumentWindowDataModelVirtualWpf)
            {
                var listOfTypes = new List<Type>();
                listOfTypes.AddRange(types);
                types = listOfTypes.ToArray();
            }
            try
            {
                // if the taskTemplate is in ELT and the active document is a datamodel document (DataModel or BigDataManagement model)
                // It should be in VirtualMode
                bool isTaskTemplateInVirtualModeAndActiveDocIsDataModel = taskTemplate.VirtualDataMode &&
                       IdeManager.Instance.SelectedDocument is DocumentWindowDataModelVirtualWpf;

                BaseActionEditorControlWPF control = new BaseActionEditorControlWPF(
                    EditorControlOrchestratorWPF.Orchestrate(types, taskTemplate,
                    isTaskTemplateInVirtualModeAndActiveDocIsDataModel == false));

                //Subscribe to the selected index change
                SubscribeSelectedIndexChanged(control);

                return control;
            }
            catch (System.IO.FileNotFoundException fnfException)
            {
                HandleError(
                    string.Format(
                        Localizable.Strings.CouldNotLoadEditorControlForTemplateP0P1,
                        taskTemplate.Name,
                        fnfException.Message
                    ));

                return null;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return null;
            }
        }

        void HandleError(string errorMessage)
        {
            // Wraps a plain message into a TransferException with no inner exception, so that both
            // error paths end in Error.
            var ex = new TransferException(errorMessage, null);
            HandleError(ex);
        }

        void HandleError(Exception ex)
        {
            // Only stored here; AddActionControl turns it into a label when no editor control was
            // created.
            Error = ex;
        }

        private void AddNewControl(Control control)
        {
            // ClientControl changes only when the new control is an editor; an error label leaves
            // the previous ClientControl in place.
            if (control is IFlowItemDataEditorControl value)
            {
                ClientControl = value;
                ClientControl.CommandsChanged += actionControl_CommandsChanged;
            }

            if (ClientControl is BaseActionEditorControlWPF baseActionEditorControlValue)
            {
                // Wizard confirm and cancel are passed on through OkClicked and CancelClicked,
                // with the wizard as sender.
                baseActionEditorControlValue.WizardControl.Confirmed += WizardControl_Confirmed;

                baseActionEditorControlValue.WizardControl.Cancelled += WizardControl_Cancelled;

                baseActionEditorControlValue.WizardControl.PropertyChanged += WizardControl_PropertyChanged;
            }

            PanelActionContainer.Content = control;
            control.VerticalAlignment = VerticalAlignment.Stretch;
            control.HorizontalAlignment = HorizontalAlignment.Stretch;
        }

        void WizardControl_Cancelled(object sender, EventArgs e)
        {
            CancelClicked?.Invoke(sender, e);
        }

        void WizardControl_Confirmed(object sender, EventArgs e)
        {
            OkClicked?.Invoke(sender, e);
        }

        void WizardControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsLoading changes cause the buttons to be re-evaluated, because Previous, Next
            // and OK are all disabled while the wizard loads.
            if (e.PropertyName == nameof(BaseActionEditorControlWPF.WizardControl.IsLoading))
            {
                EnableDisablePrevNext();

                if (ClientControl is BaseActionEditorControlWPF control)
                    EnableDisableOkButton(control);
            }
        }

        /// <summary>
        /// Runs on Loaded: sets the OK button from the wizard's EnableOkButton and applies the Mac
        /// margins.
        /// </summary>
        void InitializeComponents()
        {
            if (PanelActionContainer.Content is BaseActionEditorControlWPF control)
            {
                ButtonOk.IsEnabled = control.WizardControl.EnableOkButton;
            }
            SetMacProperties();
        }

        private void SetMacProperties()
        {
            if (!JaldaLinContext.IsMac)
                return;
            BottomPanel.Margin = new Thickness(10);
            PanelActionContainer.Margin = new Thickness(10, 0, 10, 10);
        }

        void ClearOldControls()
        {
            PanelActionContainer.Content = null;
        }

        void TaskActionContainerWPF_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeComponents();
            _timer.Start();
        }

        private void TaskActionContainerWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
        }

        void FillToolbar()
        {
            // Cleared on every rebuild so that links from an earlier editor or command set do not
            // pile up.
            ToolBarNavigation.CommandLinks.Clear();

            var iBarManager = IdeManager.Instance.BarManager;
            ToolBarNavigation.BarManager = iBarManager;

            var actionCommands = ClientControl?.Commands;
            if (actionCommands != null)
            {
                foreach (var link in actionCommands.Select(command => MakeLink(new UserDefinedCommand(this, command))))
                {
                    var commandName = link.CommandCore.Name;

                    ToolBarNavigation.BarManager.Commands.Add(link.CommandCore);
                    // Preview-input and cancel commands are added with the control-link flag set;
                    // all other commands are added without it.
                    bool isControlLink = commandName == nameof(WizardControlPreviewInputCommand)
                                         || commandName == nameof(WizardControlCancelCommand);
                    ToolBarNavigation.CommandLinks.Add(link.CommandCore, isControlLink);
                }
            }

            // Prevent the toolbar from disappearing by adding a dummy command if it's empty.
            if (ToolBarNavigation.CommandLinks.Count == 0)
            {
                var label = new UiBarLabelCommand("dummy", "dummy", " ", 0);
                var link = label.CreateCommandLink();
                link.BeginAGroup = false;
                ToolBarNavigation.CommandLinks.Add(link);
            }


            ToolBarCombo.CommandLinks.Clear();

            // REST OpenAPI editing items get no "Editing" label or node combo.
            if (!(TaskItem?.ItemData is CommandEditRestOpenApi))
            {
                // A new combo is built on every rebuild, bound to this container and the current
                // diagram view.
                _combo = new ToolbarTaskContextCombo(new EditDifferentNode(this),
                    DiagramView);
                var labelCommand = new UiBarLabelCommand(_combo.Category, _combo.Name, Localizable.Strings.Editing, 0);
                var editingLabelLink = labelCommand.CreateCommandLink();
                editingLabelLink.BeginAGroup = false;
                ToolBarCombo.CommandLinks.Add(editingLabelLink);

                var nodeTypeDropDownLink = _combo.CreateCommandLink();
                ToolBarCombo.CommandLinks.Add(nodeTypeDropDownLink);

                ToolBarCombo.BarManager = iBarManager;

                SetComboItem();
            }
            RedrawToolbar();
        }

        ISelmerelBarCommandLink MakeLink(ICommand taskEditorCommand)
        {
            ISelmerelBarCommand command;
            // Commands with subcommands become split buttons whose child links are built by
            // calling MakeLink recursively; commands without subcommands become plain buttons.
            if (taskEditorCommand.SubCommands.Count > 0)
            {
                command = new ToolBarSplitButtonCommand(taskEditorCommand);
                foreach (var childCommand in taskEditorCommand.SubCommands)
                {
                    (command as ToolBarSplitButtonCommand)?.DefaultCommandLinks.Add(MakeLink(new UserDefinedCommand(this, childCommand)));
                }
            }
            else
            {
                command = new ToolBarButtonCommand(taskEditorCommand);
            }

            command.Text = taskEditorCommand.MenuItemText;
            ISelmerelBarCommandLink ceLink = command.CreateCommandLink();
            return ceLink;
        }

        private void SetComboItem()
        {
            _combo?.SetSelectedView(TaskItem);
        }

        /// <summary>
        /// Enabled or disabled state depends on changing editor state, so it is re-evaluated on
        /// each timer tick rather than once.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(this.ToolBarNavigation.CommandLinks);
        }

        private void EnableDisablePrevNext()
        {
            if (ClientControl is BaseActionEditorControlWPF control)
            {
                // Previous is disabled on the first page and Next on the last page; both are
                // disabled while a page is loading.
                ButtonPrevious.IsEnabled = !control.WizardControl.IsLoading && !control.WizardControl.IsFirstPage;
                ButtonNext.IsEnabled = !control.WizardControl.IsLoading && !control.WizardControl.IsLastPage;
                SetBindingForHeight(control);
            }
        }

        private void SetBindingForHeight(BaseActionEditorControlWPF control)
        {
            // Only on a layout editor page is the panel height bound to ScrollRow's ActualHeight,
            // through WidthConverter with parameter 10; for any other page the binding is cleared
            // so the height follows the content.
            if (control.WizardControl.CurrentPage is WizardPageLayoutEditorWPF)
            {
                Binding heightBinding = new Binding("ActualHeight")
                {
                    Source = ScrollRow,
                    Converter = new WidthConverter(),
                    ConverterParameter = 10
                };
                PanelActionContainer.SetBinding(HeightProperty, heightBinding);
            }
            else
            {
                PanelActionContainer.ClearValue(HeightProperty);
            }
        }

        void RedrawToolbar()
        {
            ToolBarNavigation.Invalidate(SelmerelInvalidationLevels.Menu, SelmerelInvalidationTypes.All);
            ToolBarCombo.Invalidate(SelmerelInvalidationLevels.Menu, SelmerelInvalidationTypes.All);

            ToolBarNavigation.Show();
            ToolBarCombo.Show();
        }

        public event EventHandler OkClicked;
        public event EventHandler CancelClicked;
        public event EventHandler CancelledButtonClick;
        public event EventHandler TitleChanged;
        public event EventHandler ItemChangedSaveOkClicked;

        void buttonCancel_Click(object sender, EventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unsubscribes from the editor's CommandsChanged before raising OkClicked when
        /// applyChanges is true, or CancelClicked when it is false.
        /// </summary>
        public void Close(bool applyChanges)
        {
            if (ClientControl != null)
                ClientControl.CommandsChanged -= actionControl_CommandsChanged;

            if (applyChanges)
                OkClicked?.Invoke(this, EventArgs.Empty);
            else
                CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// OkClicked is raised only if the current wizard page passes its health check; otherwise
        /// CancelledButtonClick is raised instead.
        /// </summary>
        async void buttonOk_Click(object sender, EventArgs e)
        {
            if (!await PreprocessOk())
            {
                CancelledButtonClick?.Invoke(this, EventArgs.Empty);
                return;
            }

            OkClicked?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnTitleChanged(EventArgs e)
        {
            TitleChanged?.Invoke(this, e);
        }

        protected virtual void OnItemChangeSaveOkClicked(EventArgs e)
        {
            ItemChangedSaveOkClicked?.Invoke(this, e);
        }

        private async Task<bool> PreprocessOk()
        {
            try
            {
                // Editors that are not wizard-based have no page check and are always accepted.
                if (ClientControl is not BaseActionEditorControlWPF control)
                {
                    return true;
                }

                return await control.WizardControl.IsCurrentPageHealthOk();
            }
            catch (Exception e)
            {
                // A failing check is shown to the user and counts as not OK.
                InfoBoxWPF.ShowError(e);
                return false;
            }
        }

        async void buttonPrevious_Click(object sender, EventArgs e)
        {
            // Clicks are recorded in the control event log only while recording is active.
            if (ControlEventLog.IsRecording)
            {
                ControlEventLog.SetEventLog(ButtonPrevious.Name, "Click", Localizable.Controls.ControlIdentifierTypeAccessibilityId, string.Empty, string.Empty, string.Empty);
            }
            if (ClientControl is BaseActionEditorControlWPF control)
            {
                await control.WizardControl.BackAsync();
                EnableDisablePrevNext();
            }
        }
        async void buttonNext_Click(object sender, EventArgs e)
        {
            if (ControlEventLog.IsRecording)
            {
                ControlEventLog.SetEventLog(ButtonNext.Name, "Click", Localizable.Controls.ControlIdentifierTypeAccessibilityId, string.Empty, string.Empty, string.Empty);
            }
            try
            {
                if (ClientControl is BaseActionEditorControlWPF control)
                {
                    // Moving forward can change whether OK may be used, so OK is re-evaluated here
                    // as well as Previous and Next; errors from NextAsync are shown to the user.
                    await control.WizardControl.NextAsync();
                    EnableDisableOkButton(control);
                    EnableDisablePrevNext();
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void EnableDisableOkButton(BaseActionEditorControlWPF control)
        {
            ButtonOk.IsEnabled = !control.WizardControl.IsLoading && control.WizardControl.EnableOkButton;
        }

        /// <summary>
        /// Each change of the wizard page index re-evaluates the Previous and Next buttons.
        /// </summary>
        private void SubscribeSelectedIndexChanged(BaseActionEditorControlWPF control)
        {
            control.SelectedIndexChanged -= (_, _) =>
            {
                EnableDisablePrevNext();
            };

            //Subscribe to the event
            control.SelectedIndexChanged += (_, _) =>
            {
                EnableDisablePrevNext();
            };
        }

        /// <summary>
        /// Sets the toolbar and button texts from localized resources after the base strings are
        /// applied.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            ToolBarCombo.Text = Localizable.Controls.TaskActionContainer_toolBarCombo_Text;
            ToolBarNavigation.Text = Localizable.Controls.TaskActionContainer_toolBarNavigation_Text;
            ButtonPrevious.Content = Localizable.Controls.TaskActionContainer_buttonPrevious_Text;
            ButtonNext.Content = Localizable.Controls.TaskActionContainer_buttonNext_Text;
        }
    }
}
