/*
 * Runs the results area of a data-prep document. A single `controls` panel shows one of several
 * children at a time: a centered text message, an error control, a drag-drop command panel, a
 * toolbar popup menu, or the results grid. Command runs call in order: BeforeCommandStart hides
 * the grid and shows a processing message, CommandStarted records which ATL query control owns the
 * run, CommandUpdate forwards progress, and CommandCompleted shows data, an error or a hint.
 * Header edits on the grid become ATL commands deposited through the selected document's command
 * editor controller. Drags over the control show the command drop panel and disable the grid until
 * the drop or the drag leaves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.QueryEditor;
using Selmerel.RulesEngine;
using Selmerel.ServerManager;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl
{
    public partial class AtlResultsControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Drop-target panel of command cells. It is added to `controls` on the first valid drag
        /// enter and afterwards only hidden or shown.
        /// </summary>
        private readonly AtlCommandsDragDropPanelWPF _commandsGrid = new AtlCommandsDragDropPanelWPF();
        /// <summary>
        /// One error view reused for every error. Its AtlErrorInfo also supplies GridTextMessage.
        /// </summary>
        private readonly GridMessageErrorControlWPF _errorControl = new GridMessageErrorControlWPF();
        private readonly TextBlock _gridTextMessage = new TextBlock();

        /// <summary>
        /// Serializes rebuilds of _namesAndDataTypes in SetDataTypesForColumns.
        /// </summary>
        private readonly object _dataTypeSelectionLock = new();
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Starts as the query control of the document selected when this control is built.
        /// CommandStarted replaces it, so progress and completion go to the control that started
        /// the run even if another document is selected meanwhile.
        /// </summary>
        private AtlQueryControlWPF _atlControlOfCurrentCommandInAction = CurrentDocument?.AtlControl;
        private AtlDataGridWPF _grid;
        /// <summary>
        /// Column names and data types from the last SetDataTypesForColumns call. Each grid built
        /// by AddData receives this list.
        /// </summary>
        private List<NameAndDataType> _namesAndDataTypes = [];

        /// <summary>
        /// The timer is created and started here, but its Tick handler is only attached in
        /// OnLoaded, so ticks do nothing before the control is loaded.
        /// </summary>
        public AtlResultsControlWPF()
        {
            InitializeComponent();
            InitializeGridTextMessage();
            InitializeCommandGrid();
            _timer = new DispatcherTimer();
            InitializeTimer();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Evaluated on every access from the IDE's selected document. It is null when that
        /// document is not a data-prep window, which makes AtlControl, AtlController and the checks
        /// below short-circuit.
        /// </summary>
        private static DocumentWindowDataprepWPF CurrentDocument =>
            IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

        private AtlQueryControlWPF AtlControl => CurrentDocument?.AtlControl;
        private AtlCommandEditorController AtlController => CurrentDocument?.AtlCommandEditorController;

        public string GridTextMessage => _errorControl.AtlErrorInfo.Message;

        public bool IsProjectOpen { get; set; }

        /// <summary>
        /// The setter ignores null, so once a grid exists Grid keeps it. Each new grid is given the
        /// controller of the document selected at the moment of assignment.
        /// </summary>
        public AtlDataGridWPF Grid
        {
            get => _grid;
            private set
            {
                if (value == null)
                {
                    return;
                }

                _grid = value;
                _grid.AtlCommandEditorController = AtlController;
            }
        }

        /// <summary>
        /// True only while AddData rebuilds the grid. A reentrant AddData call made during that
        /// time returns without building another grid.
        /// </summary>
        private bool GridIsBeingPopulated { get; set; }

        /// <summary>
        /// Allows one automatic re-preview on a NotAuthenticated error. ShowErrorMessageOnGrid
        /// clears it whenever it actually displays an error, so alternate NotAuthenticated errors
        /// retry and are then shown.
        /// </summary>
        private bool WasLoginIssuePreviouslyFaced { get; set; }

        #region Event Handlers

        /// <summary>
        /// Handlers are attached on load and detached on unload in matching pairs, so a load/unload
        /// cycle leaves no extra subscriptions.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DragEnter += OnDragEnter;
            DragLeave += OnDragLeave;
            Drop += OnDragDrop;
            _commandsGrid.SourceDropped += OnDragDrop;
            _timer.Tick += Timer_Tick;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DragEnter -= OnDragEnter;
            DragLeave -= OnDragLeave;
            Drop -= OnDragDrop;
            _commandsGrid.SourceDropped -= OnDragDrop;
            _timer.Tick -= Timer_Tick;
        }

        private void InitializeGridTextMessage()
        {
            _gridTextMessage.HorizontalAlignment = HorizontalAlignment.Center;
            _gridTextMessage.VerticalAlignment = VerticalAlignment.Center;
            _gridTextMessage.FontFamily = new FontFamily("Microsoft Sans Serif");
            _gridTextMessage.FontSize = 18;
            _gridTextMessage.MinWidth = 200;
            _gridTextMessage.TextWrapping = TextWrapping.Wrap;
            _gridTextMessage.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Each 25 ms tick tries to show the start-up hint. ShowGridTextMessage stops the timer as
        /// soon as it shows a message, so the timer keeps ticking only while the grid is visible.
        /// </summary>
        private void InitializeTimer()
        {
            _timer.Interval = TimeSpan.FromMilliseconds(25);
            _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            ShowGridTextMessage(GetGridTextMessage());
        }

        /// <summary>
        /// Both a drop on this control and a drop reported by the command panel end the drag state.
        /// </summary>
        private void OnDragDrop(object sender, EventArgs e)
        {
            HideAtlDragDropGrid();
        }

        #endregion Event Handlers

        #region Private Functions

        private void InitializeCommandGrid()
        {
            AllowDrop = true;
            _commandsGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The grid is disabled first, so it does not react while the command panel lies over it.
        /// </summary>
        private void ShowAtlDragDropGrid()
        {
            EnableGrid(false);
            AddCommandGridIfNeeded();
            ChangeCommandsGridVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Picks the hint text in this order. With no data-prep controller it returns empty. With
        /// an empty command list it returns the import prompt, even when isCommandCompleted is
        /// true, because that check comes first. After a completed command it returns empty. If
        /// HasReadCommand(true) holds it returns the preview prompt. Otherwise it returns empty.
        /// </summary>
        private string GetGridTextMessage(bool isCommandCompleted = false)
        {
            if (AtlController == null)
            {
                return string.Empty;
            }

            if (AtlController.UICommandList.Count == 0)
            {
                return Localizable.Strings.ImportDatasetToGetStartedWithDataprep;
            }

            if (isCommandCompleted)
            {
                return string.Empty;
            }

            if (AtlController.HasReadCommand(true))
            {
                return Localizable.Strings.ClickPreviewToPreviewOutput;
            }

            return string.Empty;
        }

        /// <summary>
        /// Does nothing while the grid is visible. Otherwise it clears every child of `controls`,
        /// including errors, popups and a hidden grid, and shows only the message. It also stops
        /// the timer, so the timer-driven hint is shown once.
        /// </summary>
        private void ShowGridTextMessage(string text)
        {
            if (Grid != null && Grid.Visibility == Visibility.Visible)
            {
                return;
            }

            _timer.Stop();
            controls.Children.Clear();
            _gridTextMessage.Text = text;
            controls.Children.Add(_gridTextMessage);
            _gridTextMessage.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Only blanks and hides the text block. It stays in `controls` until a later Clear, such
        /// as the one in AddData.
        /// </summary>
        private void HideGridTextMessage()
        {
            _gridTextMessage.Text = string.Empty;
            _gridTextMessage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The containment check keeps the panel from being added twice. WPF rejects adding an
        /// element that already has a parent.
        /// </summary>
        private void AddCommandGridIfNeeded()
        {
            if (controls.Children.Contains(_commandsGrid))
            {
                return;
            }

            controls.Children.Add(_commandsGrid);
        }

        private void HideAtlDragDropGrid()
        {
            EnableGrid(true);
            ChangeCommandsGridVisibility(Visibility.Hidden);
        }

        private void OnDragLeave(object sender, EventArgs e)
        {
            HideAtlDragDropGrid();
        }

        /// <summary>
        /// The last assignment applies the requested visibility in every case.
        /// </summary>
        private void ChangeCommandsGridVisibility(Visibility isVisible)
        {
            if (isVisible != Visibility.Visible)
            {
                _commandsGrid.Visibility = Visibility.Hidden;
            }

            _commandsGrid.Visibility = isVisible;
        }

        /// <summary>
        /// When IsValidNode rejects the data, or the current document is not part of the open
        /// project, the drag effects stay unchanged and the panel stays hidden.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (!IsValidNode(e) || IsRecoveredDocumentOrDocumentRemovedFromProjectCase())
            {
                return;
            }

            e.Effects = DragDropEffects.Scroll;

            UpdateCommandCellIfRequired(e);
            ShowAtlDragDropGrid();
        }

        /// <summary>
        /// Returns true when there is no project context, no data-prep document is selected, the
        /// shared-items provider is missing, or the provider does not list the document's file
        /// path.
        /// </summary>
        private static bool IsRecoveredDocumentOrDocumentRemovedFromProjectCase()
        {
            var projectContext = JaldaLinContext.ProjectController.GetProjectContext();

            bool ValidatePresenceOfCurrentDocumentInOpenedProject()
            {
                if (CurrentDocument == null)
                {
                    return false;
                }

                return projectContext.AtlSharedItemsProvider?.IsFileInCurrentProject(CurrentDocument.FilePath) == true;
            }

            return projectContext == null || !ValidatePresenceOfCurrentDocumentInOpenedProject();
        }

        /// <summary>
        /// Read cells are skipped. Every other cell is told whether the dragged data's processor is
        /// an AtlAqlNodeProcessor and is then refreshed. Lookup cells are also told whether the
        /// drop is a share action.
        /// </summary>
        private void UpdateCommandCellIfRequired(DragEventArgs e)
        {
            var data = AtlDragDropHelperWPF.GetData(e);
            var isDataShared = AtlDragDropHelperWPF.GetProcessor(data) is ShareActionDropProcessor;
            foreach (var item in _commandsGrid.CellsList)
            {
                if (item is AtlReadCommandCellWPF)
                {
                    continue;
                }

                if (item is AtlLookupCommandCellWPF lookupCell)
                {
                    lookupCell.IsSharedAction = isDataShared;
                }

                item.IsObjectOrElementNode = AtlDragDropHelperWPF.GetProcessor(data) is AtlAqlNodeProcessor;
                item.UpdatingCell();
            }
        }

        /// <summary>
        /// Accepts a drag only when all of these hold: the data is not a ProjectNodePacket, a
        /// processor exists, the data is not a node from a DataPrepMiningTreeWPF, and, for
        /// database-table, file and tree-file-browser processors, the processor's own type check
        /// passes. Any exception thrown during these checks rejects the drag.
        /// </summary>
        private bool IsValidNode(DragEventArgs e)
        {
            var data = AtlDragDropHelperWPF.GetData(e);
            var processor = AtlDragDropHelperWPF.GetProcessor(data);

            bool IsProjectNodePacket()
            {
                return data is ProjectNodePacket;
            }

            bool IsValidationRequiredForProcessor()
            {
                return processor is DatabaseTableDropProcessor or FileDropProcessor or TreeFileBrowserDropProcessor;
            }

            // Processors outside the three kinds listed below pass without a node check.
            bool? IsDragDropValid()
            {
                return !IsValidationRequiredForProcessor() || IsNodeValid();
            }

            bool IsNodeValid()
            {
                return processor switch
                {
                    FileDropProcessor fileDropProcessor  => fileDropProcessor.IsValidFileType(),
                    TreeFileBrowserDropProcessor vfsDrop => vfsDrop.IsValidFileType(),
                    DatabaseTableDropProcessor dbTable   => dbTable.IsValidTableNode(),
                    _                                    => false
                };
            }

            bool IsNodeFromReportTree()
            {
                return data switch
                {
                    ElementNode elementNode => elementNode.TreeView is DataPrepCommandsWizard.DataPrepControlsWPF.
                        DataPrepReadWPF.DataPrepReadSharedActionControls.DataPrepMiningTreeWPF,
                    ReferencedObjectNode referencedObjectNode => referencedObjectNode.TreeView is
                        DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls.
                        DataPrepMiningTreeWPF,
                    ChildObjectNode childObjectNode => childObjectNode.TreeView is
                        DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls.
                        DataPrepMiningTreeWPF,
                    _ => false
                };
            }

            try
            {
                // The && operators short-circuit left to right, so the processor-specific check
                // runs only after the processor is known to be non-null.
                return !IsProjectNodePacket() && processor is not null && !IsNodeFromReportTree() && IsDragDropValid() == true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void EnableGrid(bool isEnable)
        {
            if (Grid == null)
            {
                return;
            }

            Grid.IsEnabled = isEnable;
        }

        private void SetGridVisibility(Visibility visibility)
        {
            if (Grid == null)
            {
                return;
            }

            Grid.Visibility = visibility;
        }

        /// <summary>
        /// Builds a new grid from the dataset and the current column types. It replaces every child
        /// of `controls` with that grid and routes the header events to ATL commands.
        /// </summary>
        public void AddData(DataSet dataset)
        {
            if (GridIsBeingPopulated)
            {
                return;
            }

            GridIsBeingPopulated = true;

            // Assigning through the Grid property also gives the new grid the current controller.
            Grid = new AtlDataGridWPF(dataset, _namesAndDataTypes);
            controls.Children.Clear();
            controls.Children.Add(Grid);

            Grid.OnHeaderDragged += DataGrid_OnHeaderDragged;
            Grid.OnHeaderRename += DataGrid_OnHeaderRename;
            Grid.OnHeaderClick += DataGrid_OnHeaderClick;

            Grid.OnHeaderChangeDataType += DataGrid_OnHeaderChangeDataType;

            GridIsBeingPopulated = false;
        }

        public void ShowErrorMessageOnGrid(ErrorInfo errorInfo)
        {
            // On a NotAuthenticated error that has not just been retried, the error is not shown.
            // Instead the selected document's preview runs again.
            if (errorInfo.Message == Localizable.Strings.NotAuthenticated && !WasLoginIssuePreviouslyFaced)
            {
                WasLoginIssuePreviouslyFaced = true;
                CurrentDocument?.PerformAsyncScriptPreview();
                return;
            }

            // Any other error replaces every child of `controls` with the error view and resets
            // the retry flag.
            controls.Children.Clear();
            _errorControl.AtlErrorInfo = errorInfo;
            controls.Children.Add(_errorControl);
            WasLoginIssuePreviouslyFaced = false;
        }

        /// <summary>
        /// The grid must be hidden first, because ShowGridTextMessage does nothing while the grid
        /// is visible.
        /// </summary>
        public void BeforeCommandStart()
        {
            SetGridVisibility(Visibility.Hidden);
            ShowGridTextMessage(Localizable.Strings.Processing);
        }

        public void CommandStarted()
        {
            _atlControlOfCurrentCommandInAction = AtlControl;
        }

        public void CommandCompleted(CommandCompletionEventArgs args, bool showPreviewCancelledByUserError)
        {
            // The error info is cleared first, so GridTextMessage reads empty unless one of the
            // branches below shows a new error.
            _errorControl.AtlErrorInfo = new ErrorInfo();

            // A dataset with at least one table always goes to the grid, whatever the message
            // says.
            if (args.DataSet?.Tables is { Count: > 0 })
            {
                HideGridTextMessage();
                SetGridVisibility(Visibility.Visible);
                AddData(args.DataSet);
            }
            else if (args.Message == "Preview job was terminated by user." && !showPreviewCancelledByUserError)
            {
                return;
            }
            else
            {
                // A non-empty message shows args.ErrorInfo on the grid, not the message text
                // itself.
                if (!string.IsNullOrEmpty(args.Message))
                {
                    ShowErrorMessageOnGrid(args.ErrorInfo);
                }
                else if (args.DataSet?.Tables.Count == null || args.DataSet.Tables.Count == 0)
                {
                    SetGridVisibility(Visibility.Hidden);

                    // Passing true suppresses the preview prompt, so only the import prompt can
                    // appear. When that is empty, a "no data records" error is shown instead.
                    string message = GetGridTextMessage(true);
                    if (!string.IsNullOrEmpty(message))
                    {
                        ShowGridTextMessage(message);
                    }
                    else
                    {
                        ShowErrorMessageOnGrid(new ErrorInfo
                        {
                            Message = Localizable.Strings.QueryDidNotGenerateAnyDataRecord
                        });
                    }
                }
            }

            // Reports the processed row count to the query control captured in CommandStarted.
            _atlControlOfCurrentCommandInAction?.ExecutionCompleted(args.RowsProcessed);
        }

        public void CommandUpdate(int eCount, DateTime startTime)
        {
            // Progress goes to the control captured at the start, not the one currently selected.
            _atlControlOfCurrentCommandInAction?.ExecutionUpdated(eCount, startTime);
        }

        /// <summary>
        /// Rebuilds the list from the record's aType metadata, keeping only MetaElement entries in
        /// their original order. The list is emptied first, so a record with no elements leaves it
        /// empty. Only grids built by later AddData calls see the change.
        /// </summary>
        public void SetDataTypesForColumns(ADataRow recordForFetchingDataType)
        {
            lock (_dataTypeSelectionLock)
            {
                _namesAndDataTypes = [];
                var metaObject = recordForFetchingDataType.aType.ToMeta();

                if (metaObject.Elements.Count <= 0)
                {
                    return;
                }

                foreach (var element in metaObject.Elements)
                {
                    if (element is MetaElement metaElement)
                    {
                        _namesAndDataTypes.Add(new NameAndDataType(metaElement.Name, metaElement.DataType));
                    }
                }
            }
        }

        /// <summary>
        /// Only the first popup window found among the children decides the result.
        /// </summary>
        public bool IsFormVisible()
        {
            foreach (var child in controls.Children)
            {
                if (child is AtlToolbarPopupWindowFormWPF window)
                {
                    return window.Visibility == Visibility.Visible;
                }
            }

            return false;
        }

        /// <summary>
        /// Toggles the popup menu for key. An existing popup is always removed. If it was visible
        /// and holds the same commands as the requested one, the method stops there, so a second
        /// click on the same toolbar entry closes the menu. Otherwise the requested window is
        /// placed at the top left of `controls`, shifted right by CalculateXOffset.
        /// </summary>
        public void ShowMenuItems(string key)
        {
            if (CurrentDocument == null)
            {
                return;
            }

            var menuItemsWindow = AtlToolBarPopupWindowFormProvider.GetMenuItemsWindow(key);

            if (menuItemsWindow == null)
            {
                return;
            }

            var xOffset = CalculateXOffset(key);

            var atlGridToolbar = CurrentDocument.ExecutionControl.AtlResultGridControl.atlGridToolbar;

            var isEqual = false;
            var isVisible = false;

            foreach (var child in controls.Children)
            {
                if (child is AtlToolbarPopupWindowFormWPF existingWindow)
                {
                    isVisible = existingWindow.Visibility == Visibility.Visible;
                    isEqual = AreMenuItemsEqual(menuItemsWindow.CommandList, existingWindow.CommandList);
                    controls.Children.Remove(existingWindow);
                    break;
                }
            }

            if (isEqual && isVisible)
            {
                return;
            }

            // A WPF element can have only one parent, so the window is detached from any previous
            // Grid before it is added here.
            if (menuItemsWindow.Parent is Grid parentGrid)
            {
                parentGrid.Children.Remove(menuItemsWindow);
            }

            menuItemsWindow.Visibility = Visibility.Visible;

            if (!controls.Children.Contains(menuItemsWindow))
            {
                controls.Children.Add(menuItemsWindow);
            }

            menuItemsWindow.VerticalAlignment = VerticalAlignment.Top;
            menuItemsWindow.HorizontalAlignment = HorizontalAlignment.Left;
            menuItemsWindow.Margin = new Thickness(xOffset, 0, 0, 0);

            menuItemsWindow.Loaded += (_, _) => { menuItemsWindow.Focus(); };
        }

        /// <summary>
        /// Walks the commands of a fresh AtlToolBar from left to right, adding estimated widths
        /// until it reaches the command whose text equals key. It returns that command's left edge.
        /// If the next width would overflow the toolbar first, the offset is pulled back so a
        /// command of that width fits at the right edge, less 5. Example: toolbar 300, widths 100,
        /// 120, 90. For the second entry, 100 → 220, then the match subtracts 120, giving 100. For
        /// the third, 220 + 90 &gt; 300, so 300 − 90 − 5 = 205.
        /// </summary>
        private int CalculateXOffset(string key)
        {
            var toolbar = CurrentDocument?.ExecutionControl?.AtlResultGridControl?.atlGridToolbar;
            if (toolbar == null)
            {
                return 0;
            }

            var commands = new AtlToolBar().Commands.ToList();
            _ = toolbar.PointToScreen(new Point());
            var offset = 0f;
            const int lineOffset = 5;

            // Width falls back from ActualWidth to Width to RenderSize.Width.
            double totalWidth = toolbar.ActualWidth > 0 ? toolbar.ActualWidth : toolbar.Width; // fallback

            if (totalWidth <= 0)
            {
                totalWidth = toolbar.RenderSize.Width;
            }

            foreach (var commandItem in commands)
            {
                if (commandItem == null)
                {
                    continue;
                }

                var barCommand = commandItem.ToolBarCommand;
                var commandWidth = GetWidthFromCommand(barCommand);
                if (offset + commandWidth > totalWidth)
                {
                    offset = (float)Math.Max(0, totalWidth - commandWidth);
                    offset -= lineOffset;
                    break;
                }

                offset += commandWidth;

                if (barCommand is ISelmerelBarCommandLink link && link?.CommandCore?.Text == key)
                {
                    offset -= commandWidth;
                    break;
                }
            }

            // The result is clamped to the range 0 to totalWidth and rounded half away from zero.
            // An offset of −5, from a command as wide as the toolbar, becomes 0.
            return (int)Math.Round(Math.Max(0f, Math.Min(offset, (float)totalWidth)), MidpointRounding.AwayFromZero);
        }

        private float GetInitialOffset()
        {
            double width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;
            return (float)((width / height) * 15);
        }

        /// <summary>
        /// Estimates width by command kind, and the first matching arm wins. Split buttons and ATL
        /// toolbar commands use their image width, plain buttons their measured text, and combo
        /// boxes their Width. Unmatched kinds count as 0.
        /// </summary>
        private float GetWidthFromCommand(object command)
        {
            if (command == null)
            {
                return 0f;
            }

            var width = command switch
            {
                ToolBarSplitButtonCommand splitButton              => ((ImageSource)splitButton.Command.ToolbarImage).Width,
                ToolBarButtonCommand button                        => GetStringScreenSize(button.Text).Width,
                UiBarComboBoxCommand comboBoxCommand               => comboBoxCommand.Width,
                AtlToolbarCommandBase toolbarCommand               => ((ImageSource)toolbarCommand.MenuImage).Width,
                ISelmerelBarCommandLink selmerelBarCommand             => GetWidthForToolBarButton(selmerelBarCommand),
                _                                                  => 0
            };

            return (float)width;
        }

        /// <summary>
        /// Adds text width, image width and a fixed 12 for the rest of the button.
        /// </summary>
        private float GetWidthForToolBarButton(ISelmerelBarCommandLink selmerelBarButton)
        {
            var textWidth = GetStringScreenSize(selmerelBarButton.CommandCore?.Text).Width;
            var imageWidth = selmerelBarButton.CommandCore?.Image?.Width ?? 0;
            const float remainingUi = 12;

            return (float)(textWidth + imageWidth + remainingUi);
        }

        /// <summary>
        /// Measures the text in a detached TextBlock given unlimited space, so DesiredSize is its
        /// natural size including 5 padding on each side. Blank or null text returns Size.Empty.
        /// </summary>
        private Size GetStringScreenSize(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Size.Empty;
            }

            var textBlock = new TextBlock
            {
                Text = text,
                FontFamily = new FontFamily(Selmerel.RulesEngine.Fonts.SegoeUiFontFamily),
                FontSize = 12,
                FontWeight = FontWeights.Regular,
                Padding = new Thickness(5)
            };

            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            return textBlock.DesiredSize;
        }

        /// <summary>
        /// Two menus count as equal when their command counts match and their first commands are
        /// equal.
        /// </summary>
        private static bool AreMenuItemsEqual(
            IReadOnlyList<Selmerel.Core.ICommand> menuCommandList,
            IReadOnlyList<Selmerel.Core.ICommand> windowCommandList
        )
        {
            return menuCommandList.Count == windowCommandList.Count && menuCommandList[0].Equals(windowCommandList[0]);
        }

        #endregion Private Functions

        #region GridColumnHeaderMethods

        /// <summary>
        /// A header drag becomes an AtlMoveColumn to the dropped index, passed as an integer
        /// constant.
        /// </summary>
        private void DataGrid_OnHeaderDragged(string columnName, int index)
        {
            AeConstant position = new(index, DataType.Integer);
            var moveColumn = new AtlMoveColumn(new AtlMoveToSpecifiedIndex(new AtlColumn(columnName), position));

            DepositTransaction(moveColumn);
        }

        private void DataGrid_OnHeaderRename(string oldName, string newName)
        {
            // A rename with an empty old or new name is ignored.
            if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
            {
                return;
            }

            var command = new AtlRenameColumn(new AtlColumn(new AeIdentifier(oldName)))
            {
                newColumnName = new AeIdentifier(newName)
            };

            DepositTransaction(command);
        }

        /// <summary>
        /// The new type is the clicked menu item's header text converted by ConvertToDataType. The
        /// column identifier is wrapped in square brackets here, unlike in the rename handler.
        /// </summary>
        private void DataGrid_OnHeaderChangeDataType(object sender, EventArgs eventArgs, string columnName)
        {
            if (Grid == null || sender is not MenuItem menuItem)
            {
                return;
            }

            var dataType = menuItem.Header.ToString();

            var modifyColumn = new AtlModifyColumn(new AtlColumn(new AeIdentifier($"[{columnName}]"))
            {
                DataType = new AtlDataType(dataType.ConvertToDataType())
            });

            DepositTransaction(modifyColumn);
        }

        /// <summary>
        /// Opens a field-toolbar popup built for the number of currently selected columns.
        /// </summary>
        private void DataGrid_OnHeaderClick()
        {
            if (Grid == null)
            {
                return;
            }

            var selectedColumnsCount = Grid.SelectedColumns.Count;
            var fieldToolbar = new AtlFieldToolbar();
            var popupMenu = fieldToolbar.BuildPopupMenu(selectedColumnsCount);

            popupMenu?.Show(this);
        }

        #endregion GridColumnHeaderMethods

        /// <summary>
        /// Observers are attached just before the deposit and removed just after, so they stay
        /// attached for this one transaction only. Each of the three calls is skipped when there is
        /// no controller.
        /// </summary>
        private void DepositTransaction(AtlCommand command)
        {
            AtlController?.InitializeAndAddObservers();

            AtlController?.DepositTransaction(command);

            AtlController?.RemoveObserversFromDocument();
        }

        public void PrintMessageOnMainGrid(string Message)
        {
            ShowLabelOnGrid(Message);
        }

        private void ShowLabelOnGrid(string text)
        {
        }
    }
}
