/*
 * Edits a read-from-shared-source command in a data-prep wizard step. The filter combo narrows the
 * project source combo to shared items of one source type. Picking a source updates the dataset
 * name, validation, the report tree and the variable controls, then rebuilds the view from
 * CommandInfoClone, a working copy of CommandInfo. The inherited _ModifiedByRefresh flag is raised
 * around programmatic updates so that selection handlers skip their side effects.
 * GetUpdatedReadCommand assembles the result from the chosen source, SelectQuery and Parameters,
 * where a chosen variable becomes a Filepath parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using AtlMetaObject = Selmerel.Core.AtlMetaObject;
using IDataObject = Selmerel.Core.IDataObject;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Aql;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead
{
    /// <summary>
    /// Interaction logic for DataPrepReadFromSharedActionControlWPF.xaml
    /// </summary>
    public partial class DataPrepReadFromSharedActionControlWPF : DataPrepReadControlBaseWPF
    {
        /// <summary>
        /// Backs ShowLookUpSources; setting it to true also hides the filter controls and switches
        /// the source combo to lookup items.
        /// </summary>
        private bool _ShowLookUpSources = false;

        private AtlAqlQuery _selectQuery;
        
        /// <summary>
        /// Parameters copied into the command built by GetUpdatedReadCommand; rebuilds replace it,
        /// and CurrentVariableChanged rewrites its Filepath entries.
        /// </summary>
        private AtlSourceActionParameters Parameters { get; set; } = new AtlSourceActionParameters();

        /// <summary>
        /// Setting a non-null query forwards it to the report tree in the trailing browser
        /// container, if one is present.
        /// </summary>
        private AtlAqlQuery SelectQuery
        {
            get => _selectQuery;
            set
            {
                // An unchanged query is not forwarded to the tree again.
                if (_selectQuery == value) return;
                _selectQuery = value;
                // A null query is stored but not forwarded, so the tree keeps whatever selection
                // it had.
                if (value == null) return;

                var miningBrowserContainerWpf = GetBrowserContainer();
                if (miningBrowserContainerWpf == null) return;
                
                // Unsubscribing before subscribing leaves exactly one handler attached however
                // often the query is set.
                miningBrowserContainerWpf.DPxRMDBrowser.ReportTree.SelectQueryChanged -= MiningTree_SelectQueryChanged;
                miningBrowserContainerWpf.DPxRMDBrowser.ReportTree.SelectQueryChanged += MiningTree_SelectQueryChanged;
                miningBrowserContainerWpf.DPxRMDBrowser.ReportTree.SetSelectedQuery(value);
            }
        }

        private string CurrentVariableKey { get; set; } = string.Empty;
        
        /// <summary>
        /// Looked up afresh on each access from the current project archive; used only to build
        /// filtered source lists.
        /// </summary>
        private ISharedItemsProvider AllSharedSources => JaldaLinContext.Client.ProjectController.GetArchive().SharedItemsProvider;

        /// <summary>
        /// Null when the archive's provider is not a SharedItemsManager; the lookups below guard
        /// with ?. for that case.
        /// </summary>
        private SharedItemsManager AtlSharedSources => JaldaLinContext.Client.ProjectController.GetArchive().GetSharedItemsProvider()
                                                                        as SharedItemsManager;

        /// <summary>
        /// Setting false only stores the flag; it does not restore the hidden filter controls or
        /// the item type.
        /// </summary>
        public bool ShowLookUpSources
        {
            get => _ShowLookUpSources;
            set
            {
                _ShowLookUpSources = value;
                if (!value) return;
                
                HideFilterOptions();
                ProjectSourceComboBox.SharedItemType = SharedItemType.Lookup;
            }
        }
        /// <summary>
        /// Values of VariableMeta, read by SelectedIndex in UpdateCurrentVariableValue, so their
        /// order must match the combo items taken from Meta.Elements.
        /// </summary>
        private List<object> _variableValues = new List<object>();

        /// <summary>
        /// True while the variable controls are shown for a report-model .Sact source; only then
        /// does ValidateSelectedVariable check anything.
        /// </summary>
        private bool IsReportModelSharedActionCurrentlyShown { get; set; } = false;
        private string _currentVariableValue = string.Empty;
        /// <summary>
        /// Working copy that edits go into; RefreshView rebuilds it from CommandInfo, which drops
        /// edits made since.
        /// </summary>
        private AtlCommandInfo CommandInfoClone { get; set; }
        
        private IDataObject _variableMeta;
        /// <summary>
        /// Values that are null or have no Meta are ignored and the previous metadata stays; a
        /// valid value refills the value list and the combo, clearing the selection.
        /// </summary>
        private IDataObject VariableMeta 
        { 
            get => _variableMeta;
            set
            {
                if (value?.Meta == null)
                {
                    return;
                }

                _variableMeta = value;
                FillVariableValues();
                FillComboBox();
            }
        }

        /// <summary>
        /// Every assignment refreshes the value label and tooltip through
        /// CurrentVariableValueChanged.
        /// </summary>
        private string CurrentVariableValue
        {
            get => _currentVariableValue;
            set
            {
                _currentVariableValue = value;
                CurrentVariableValueChanged();
            }
        }

        public DataPrepReadFromSharedActionControlWPF()
        {
            // CustomInitialization touches the XAML controls, so it must follow
            // InitializeComponent.
            InitializeComponent();
            CustomInitialization();
        }

        /// <summary>
        /// Events are wired before FillFilterComboBox, so its initial selection reaches the filter
        /// handler with _ModifiedByRefresh raised; that call only validates and sets the unfiltered
        /// source list.
        /// </summary>
        private void CustomInitialization()
        {
            SetEventsToControls();
            LocalizeStrings();
            FillFilterComboBox();
            // Places the dataset panel in row 2 of the shared-action grid.
            MoveDatasetPanel(SharedActionGrid, 2);
        }

        /// <summary>
        /// Cloning first makes the rebuild start from the stored command rather than from an edited
        /// clone.
        /// </summary>
        protected override void RefreshView()
        {
            ResolveCommandInfoClone();
            BuildReadControl();
        }

        /// <summary>
        /// A WPF element may have one logical parent, so the panel is taken out of a DockPanel
        /// before being added; it is added only when the new parent is a Grid.
        /// </summary>
        private void MoveDatasetPanel(UIElement newParent, int row)
        {
            if (DatasetPanel.Parent is DockPanel currentParentPanel)
            {
                currentParentPanel.Children.Remove(DatasetPanel);
            }

            // These attached properties take effect once the panel sits in a Grid; it spans three
            // columns.
            Grid.SetColumn(DatasetPanel, 0);
            Grid.SetColumnSpan(DatasetPanel, 3);
            Grid.SetRow(DatasetPanel, row);

            if (newParent is Grid panel)
            {
                panel.Children.Add(DatasetPanel);
            }

            DatasetPanel.Margin = new Thickness(0, 0, 0, 10);
        }

        private void SetEventsToControls()
        {
            ProjectSourceComboBox.CurrentValueUpdated += ProjectSourceComboBoxOnCurrentValueUpdated;
            FilterSourceComboBox.SelectionChanged += FilterSourceComboBoxSelectedIndexChanged;
            VariablesComboBox.SelectionChanged += VariablesComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Tree selections reach SelectQuery through UpdateSelectQuery, which ignores them unless
        /// the tree is the last control.
        /// </summary>
        private void MiningTree_SelectQueryChanged(object sender, SelectQueryChangedEventArgs e)
        {
            UpdateSelectQuery(e.NewSelectQuery);
        }

        /// <summary>
        /// Resets fields first, then retargets the source combo. For example, Excel maps to
        /// SourceType.Excel, the relative paths of matching shared items become
        /// FilteredSharedSources, and the item type becomes FilteredSource. All, or a missing
        /// provider, falls back to the full Source list.
        /// </summary>
        private void FilterSourceComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ResetFieldsOnFilterChange();

            SourceTypeDataPrep selectedFilterSourceType = (SourceTypeDataPrep)FilterSourceComboBox.CurrentEnumValue;

            if (selectedFilterSourceType == SourceTypeDataPrep.All || AllSharedSources is null)
            {
                ProjectSourceComboBox.SharedItemType = SharedItemType.Source;
                return;
            }

            List<string> filteredSources = GetFilteredSharedSources(selectedFilterSourceType);

            // Null comes back only when the provider is missing; an empty match list still selects
            // FilteredSource and leaves the combo empty.
            if (filteredSources is not null)
            {
                ProjectSourceComboBox.FilteredSharedSources = filteredSources;
                ProjectSourceComboBox.SharedItemType = SharedItemType.FilteredSource;
            }
            else
            {
                ProjectSourceComboBox.SharedItemType = SharedItemType.Source;
            }
        }

        /// <summary>
        /// Runs on every source change. UpdateCommand comes last because its rebuild reads the
        /// control list and the variable combo that the earlier steps update.
        /// </summary>
        private void ProjectSourceComboBoxOnCurrentValueUpdated(object sender, EventArgs e)
        {
            UpdateDatasetName();
            ValidateProjectSource();
            OnReadSourceChanged();
            UpdateReadSourceTree();
            AddOrRemovePathFromVariable();
            UpdateCommand();
        }
        
        /// <summary>
        /// The browser container is looked for only in the last position of Controls.
        /// </summary>
        private bool LastControlIsTree()
        {
            if (Controls[^1] is DataPrepReadFromSharedActionBrowserContainerWPF)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the chosen source and dataset name into the clone and clears its select items so
        /// fields from the previous source do not carry over, then rebuilds. The flag blocks
        /// re-entry from handlers that fire during the rebuild.
        /// </summary>
        private void UpdateCommand()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            _ModifiedByRefresh = true;

            ((CommandInfoClone.Command as AtlReadFromSource)?.SharedAction).Token = ProjectSourceComboBox.CurrentValue;
            ((AtlReadFromSource)CommandInfoClone.Command).DestinationDataset = new AeIdentifier(DatasetName);
            ((AtlReadFromSource)CommandInfoClone.Command).RawSelectQuery?.Query?.Select?.Items?.Clear();
            
            // The inner BuildReadControl raises and clears _ModifiedByRefresh itself, so the flag
            // is already false when it returns.
            BuildReadControl(CommandInfoClone);
            
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// The base part builds the shared controls from the clone. The rest runs only when the
        /// command names a source, restoring the combo, select query, parameters and dataset name
        /// under the refresh flag.
        /// </summary>
        private void BuildReadControl()
        {
            _ModifiedByRefresh = true;

            base.BuildReadControl(CommandInfoClone);
            
            var readFromSourceCommand = CommandInfoClone.Command as AtlReadFromSource;
            var token = readFromSourceCommand?.SharedAction.Token ?? string.Empty;

            if (string.IsNullOrEmpty(token))
            {
                // This early exit must clear the flag, or later selection handlers would keep
                // skipping their work.
                _ModifiedByRefresh = false;
                return;
            }
            
            // GetUpdatedReadCommand writes Strings.SharedSourceName when nothing is chosen, so
            // that placeholder, like the connection one, is not pushed back into the combo and an
            // empty selection stays empty.
            if (token != Strings.SharedSourceName && token != Strings.SharedConnectionName)
            {
                ProjectSourceComboBox.CurrentValue = token;
            }
            
            UpdateSelectQueryAndVariable(readFromSourceCommand);
            UpdateDatasetNameToDestination();
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Without a trailing tree, the query, the parameters and the command's RawSelectQuery are
        /// cleared. With one, an empty query is created when the command has a destination but no
        /// query, and the query and parameters are loaded from the command.
        /// </summary>
        private void UpdateSelectQueryAndVariable(AtlReadFromSource readFromSourceCommand)
        {
            bool lastControlIsTree = LastControlIsTree();

            if (!lastControlIsTree)
            {
                SelectQuery = null;
                // A fresh list means GetUpdatedReadCommand will emit no parameters until a
                // variable is chosen.
                Parameters = new AtlSourceActionParameters();

                if (readFromSourceCommand is null) return;

                readFromSourceCommand.RawSelectQuery = null;
                return;
            }

            if (readFromSourceCommand?.RawSelectQuery is null
                && (((AtlRead)readFromSourceCommand)?.DestinationDataset is not null))
            {
                InitializeRawQuery(readFromSourceCommand);
            }

            SelectQuery = readFromSourceCommand?.RawSelectQuery;
            Parameters = readFromSourceCommand?.Parameters ?? new AtlSourceActionParameters();
            SelectVariableIfExists(Parameters);
        }

        /// <summary>
        /// An empty variable combo recomputes from no selection, which removes any Filepath
        /// parameter. Otherwise the position of the Filepath parameter within the parameter list
        /// becomes the combo index; a Filepath parameter in second place selects index 1. With no
        /// Filepath parameter nothing changes.
        /// </summary>
        private void SelectVariableIfExists(AtlSourceActionParameters parameters)
        {
            if (VariablesComboBox.Items.Count == 0)
            {
                ComputeVariableValue();
                return;
            }

            int i = 0;
            foreach (AtlSourceActionParameter param in parameters.ToList())
            {
                if (param.Name.Token == "Filepath")
                {
                    // During a rebuild the flag is raised, so the index change does not trigger
                    // ComputeVariableValue and the parameters stay as loaded; only the displayed
                    // value is refreshed.
                    VariablesComboBox.SelectedIndex = i;
                    UpdateCurrentVariableValue();
                    return;
                }

                i++;
            }
        }

        /// <summary>
        /// Builds a new command each call; an empty source becomes Strings.SharedSourceName, and
        /// the current parameters are appended to the new command's list.
        /// </summary>
        public override AtlRead GetUpdatedReadCommand()
        {
            var updatedReadCommand = new AtlReadFromSource(
                new AeIdentifier(string.IsNullOrEmpty(ProjectSourceComboBox.CurrentValue) ? Strings.SharedSourceName 
                    : ProjectSourceComboBox.CurrentValue), SelectQuery);

            updatedReadCommand.Parameters.AddRange(Parameters);

            return updatedReadCommand;
        }

        private DataPrepReadFromSharedActionBrowserContainerWPF GetBrowserContainer()
        {
            // Null whenever the trailing control is not the browser container.
            if (!LastControlIsTree()) return null;

            return Controls[^1] as DataPrepReadFromSharedActionBrowserContainerWPF;
        }

        public override void BuildMeta()
        {
            // With no source chosen, Meta becomes an empty meta object instead of a lookup.
            if (string.IsNullOrEmpty(ProjectSourceComboBox.CurrentValue))
            {
                Meta = new AtlMetaObject();
                return;
            }

            Meta = SharedItemsProvider.GetAtlItemMeta(ProjectSourceComboBox.CurrentValue);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ReadGroupBox.Header = Strings.SourceOptions;
        }

        private void FillFilterComboBox()
        {
            FilterSourceComboBox.EnumType = typeof(SourceTypeDataPrep);
            // Sets which enum values appear and in what order; All is first, at index 0, which
            // SetInitialSelectedFilter selects.
            FilterSourceComboBox.EnumFilter = new List<object>
            {
                SourceTypeDataPrep.All,
                SourceTypeDataPrep.Json,
                SourceTypeDataPrep.Cdc,
                SourceTypeDataPrep.DatabaseTable,
                SourceTypeDataPrep.DeltaSource,
                SourceTypeDataPrep.Excel,
                SourceTypeDataPrep.XmlFile,
                SourceTypeDataPrep.ReportModel
            };

            SetInitialSelectedFilter();
        }

        private void SetInitialSelectedFilter()
        {
            // The flag keeps the resulting filter handler from clearing the dataset name and the
            // chosen source.
            _ModifiedByRefresh = true;
            FilterSourceComboBox.SelectedIndex = 0;
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Translates the wizard's filter enum to the shared item SourceType; All and any value not
        /// listed map to Unknown.
        /// </summary>
        private SourceType FilterSourceTypeHandler(SourceTypeDataPrep source)
        {
            switch (source)
            {
                case SourceTypeDataPrep.Cdc:
                    return SourceType.Changes;
                case SourceTypeDataPrep.ReportModel:
                    return SourceType.ReportModel;
                case SourceTypeDataPrep.DatabaseTable:
                    return SourceType.Database;
                case SourceTypeDataPrep.Excel:
                    return SourceType.Excel;
                case SourceTypeDataPrep.XmlFile:
                    return SourceType.XML;
                case SourceTypeDataPrep.DeltaSource:
                    return SourceType.Delta;
                case SourceTypeDataPrep.Json:
                    return SourceType.Json;
                default:
                    return SourceType.Unknown;
            }
        }

        private List<string> GetFilteredSharedSources(SourceTypeDataPrep filterFileType)
        {
            var allSharedSources = AllSharedSources;

            if (allSharedSources is null)
            {
                return null;
            }

            // Returns relative file paths, the same form the source combo uses as CurrentValue and
            // the lookups compare against RelativeFilePath.
            return allSharedSources.Items
                    .Where(item => item.SourceType == FilterSourceTypeHandler(filterFileType))
                    .Select(item => item.RelativeFilePath).ToList();
        }

        /// <summary>
        /// Validation runs even during a refresh; the clearing steps run only for user changes.
        /// </summary>
        private void ResetFieldsOnFilterChange()
        {
            ValidateFilterSource();

            if (_ModifiedByRefresh)
            {
                return;
            }
            
            ClearDatasetName();

            // Errors are cleared only when a source was selected and has just been reset.
            if (string.IsNullOrEmpty(ProjectSourceComboBox.CurrentValue))
            {
                return;
            }
            
            ProjectSourceComboBox.CurrentValue = string.Empty;

            ClearErrorsWhenFilterChange();
        }

        private void ClearDatasetName()
        {
            DatasetName = string.Empty;
        }

        /// <summary>
        /// The dataset name comes from the chosen path's file name without its extension and is
        /// passed through GetUniqueDatasetName.
        /// </summary>
        private void UpdateDatasetName()
        {
            string filePath = ProjectSourceComboBox.CurrentValue;
            string newDatasetName = FilePath.GetFileNameWithoutExtension(filePath);

            DatasetName = GetUniqueDatasetName(newDatasetName);
        }

        /// <summary>
        /// Reads the destination from CommandInfo, not the clone; an empty destination keeps the
        /// current dataset name.
        /// </summary>
        private void UpdateDatasetNameToDestination()
        {
            string destination = GetDestination();

            if (string.IsNullOrEmpty(destination)) return;
            
            RemoveIfNamedDatasetsContainFirstDataset(destination);

            DatasetName = destination;
        }
        
        private string GetDestination() => 
            CommandInfo?.Command?.GetDestinationDataset()?.Token; 

        private void HideFilterOptions()
        {
            FilterSourceLabel.Visibility = Visibility.Collapsed;
            FilterSourceComboBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A report-model, JSON or XML source raises ReportModelSharedActionWasSelected with the
        /// layout built from its file path and type; any other source removes a trailing browser
        /// container.
        /// </summary>
        private void UpdateReadSourceTree()
        {
            void RemoveLastControlIfNeeded()
            {
                // Unlike LastControlIsTree, this checks the count first, so an empty control list
                // is left alone.
                if (Controls.Count > 0 && Controls[^1] is DataPrepReadFromSharedActionBrowserContainerWPF)
                {
                    Controls.RemoveAt(Controls.Count - 1);
                }
            }
            
            if (!TryGetValueItemForSource(ProjectSourceComboBox.CurrentValue, out ISharedItemInfo valueItem) || valueItem is null)
            {
                RemoveLastControlIfNeeded();
                return;
            }

            var layout = GetReportLayout(valueItem.FilePath, valueItem.FileType);
            ReportModelSharedActionWasSelected?.Invoke(this, layout);
        }

        /// <summary>
        /// Checks report-model items first, then JSON/XML ones; both take the first AtlItems entry
        /// whose RelativeFilePath equals the path.
        /// </summary>
        private bool TryGetValueItemForSource(string path, out ISharedItemInfo valueItem)
        {
            if (IsSourceFileContainRmd(path, out valueItem))
            {
                return true;
            }

            if (IsSourceFileContainHierachicalSource(path, out valueItem))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The variable controls apply only to .Sact sources that are report models; other sources
        /// hide them.
        /// </summary>
        private void AddOrRemovePathFromVariable()
        {
            if (!IsReportModelSactConfigured())
            {
                RestoreControlsToWithoutReportModelSactConfigs();
                return;
            }

            SetupControlsForReportModelSactConfig();
        }

        private bool IsReportModelSactConfigured()
        {
            return FilePath.GetExtension(ProjectSourceComboBox.CurrentValue) == ".Sact"
                && IsSourceFileContainRmd(ProjectSourceComboBox.CurrentValue, out ISharedItemInfo value);
        }

        private void SetupControlsForReportModelSactConfig()
        {
            // Set before the controls are shown, so ValidateSelectedVariable now checks the
            // variable; any stale variable error is cleared.
            IsReportModelSharedActionCurrentlyShown = true;
                    
            SetVariableControls(true);
            DataPrepValidations.ClearError(VariableErrorProvider);
        }

        private bool IsSourceFileContainRmd(string path, out ISharedItemInfo valueItem)
        {
            SharedItemsManager allSharedSources = AtlSharedSources;
            valueItem = allSharedSources?.AtlItems.FirstOrDefault(item => item.RelativeFilePath == path);

            // Also false when the path matches no item or the provider is null.
            return valueItem != null && valueItem.SourceType == SourceType.ReportModel;
        }

        private bool IsSourceFileContainHierachicalSource(string path, out ISharedItemInfo valueItem)
        {
            var allSharedSources = AtlSharedSources;
            valueItem = allSharedSources?.AtlItems.FirstOrDefault(item => item.RelativeFilePath == path);

            return valueItem != null && 
                (valueItem.SourceType == SourceType.Json || valueItem.SourceType == SourceType.XML);
        }

        /// <summary>
        /// Moving the index to -1 can raise SelectionChanged; outside a refresh,
        /// ComputeVariableValue then removes the Filepath parameter before the controls are hidden.
        /// </summary>
        private void RestoreControlsToWithoutReportModelSactConfigs()
        {
            VariablesComboBox.SelectedIndex = -1;
            SetVariableControls(false);
            IsReportModelSharedActionCurrentlyShown = false;
        }

        private void SetVariableControls(bool isVisible)
        {
            if (isVisible)
            {
                VariablesComboBox.Visibility = Visibility.Visible;
                VariableLabel.Visibility = Visibility.Visible;
                VariableValueLabel.Visibility = Visibility.Visible;
                VariableErrorProvider.Visibility = Visibility.Visible;
            }
            else
            {
                VariablesComboBox.Visibility = Visibility.Collapsed;
                VariableLabel.Visibility = Visibility.Collapsed;
                VariableValueLabel.Visibility = Visibility.Collapsed;
                VariableErrorProvider.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Tree selections are ignored while no browser container is last in Controls.
        /// </summary>
        private void UpdateSelectQuery(AtlAqlQuery newSelectQuery)
        {
            bool lastControlIsTree = LastControlIsTree();
            
            if (!lastControlIsTree)
            {
                return;
            }

            SelectQuery = newSelectQuery;
        }

        /// <summary>
        /// Entry point for variable metadata from outside; null input is ignored.
        /// </summary>
        public void GetVariableData(IDataObject variableData)
        {
            if (variableData == null)
            {
                return;
            }
            VariableMeta = variableData;
        }

        private void FillVariableValues()
        {
            if (VariableMeta?.Meta == null)
            {
                return;
            }
            _variableValues = VariableMeta.GetValues().ToList();
        }

        /// <summary>
        /// Maps the selected index to its value and strips surrounding double quotes; a value of
        /// "C:\in.csv" wrapped in quotes becomes C:\in.csv. Trim removes every leading and trailing
        /// quote character.
        /// </summary>
        private void UpdateCurrentVariableValue()
        {
            if (VariablesComboBox.SelectedIndex == -1)
            {
                CurrentVariableValue = string.Empty;
                return;
            }

            string value = _variableValues[VariablesComboBox.SelectedIndex].ToString();
            if (value == null)
            {
                CurrentVariableValue = string.Empty;
                return;
            }

            if (value.StartsAndEndsWith("\""))
            {
                value = value.Trim('"');
            }

            CurrentVariableValue = value;
        }

        /// <summary>
        /// The combo lists the metadata's Elements. Selection is reset under the flag so no
        /// recomputation runs, and only the label text is blanked; CurrentVariableValue and the
        /// tooltip keep their old values.
        /// </summary>
        private void FillComboBox()
        {
            if (VariableMeta?.Meta == null)
            {
                return;
            }

            _ModifiedByRefresh = true;
            VariablesComboBox.ItemsSource = VariableMeta.Meta.Elements;
            VariablesComboBox.SelectedIndex = -1;
            _ModifiedByRefresh = false;
            ClearCurrentVariableValue();
        }

        private void CurrentVariableValueChanged()
        {
            // The label shows the short form from Common.GetShortDisplayFileName; the tooltip
            // keeps the full value.
            VariableValueLabel.Content = Selmerel.Core.Common.GetShortDisplayFileName(CurrentVariableValue, 43);
            VariableValueLabel.ToolTip = CurrentVariableValue;
        }

        private void ClearCurrentVariableValue()
        {
            VariableValueLabel.Content = string.Empty;
        }

        /// <summary>
        /// Builds a query with an empty select list and attaches it to the command; a null command
        /// leaves the query unused.
        /// </summary>
        private void InitializeRawQuery(AtlReadFromSource readFromSourceCommand)
        {
            AqlItemList<AqlSelectItemBase> items = new AqlItemList<AqlSelectItemBase>();
            
            AtlAqlQuery rawSelectQuery = new AtlAqlQuery()
            {
                Query = new AqlQuery
                {
                    Select = new AqlSelect
                    {
                        Items = items
                    }
                }
            };

            if (readFromSourceCommand is null) return;

            readFromSourceCommand.RawSelectQuery = rawSelectQuery;
        }

        /// <summary>
        /// Ignores index changes made during refreshes, such as the reset in FillComboBox.
        /// </summary>
        private void VariablesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            ComputeVariableValue();
        }

        private void ComputeVariableValue()
        {
            CurrentVariableKey = VariablesComboBox.SelectedItem?.ToString() ?? string.Empty;
            
            UpdateCurrentVariableValue();
            
            ValidateSelectedVariable();

            CurrentVariableChanged(new VariableEventArgs
            {
                NewVariableKey = CurrentVariableKey
            });
        }

        /// <summary>
        /// Carries the newly chosen variable key, settable only at construction.
        /// </summary>
        public class VariableEventArgs : EventArgs
        {
            public string NewVariableKey { get; init; }
        }

        /// <summary>
        /// Every existing Filepath entry is removed before one is added, so changing the variable
        /// replaces rather than appends.
        /// </summary>
        private void CurrentVariableChanged(VariableEventArgs eventArgs)
        {
            RemoveFilePathParameters();

            if(eventArgs.NewVariableKey != null)
            {
                AddNewFilePathParameter(eventArgs.NewVariableKey);
            }
        }

        private void RemoveFilePathParameters()
        {
            // The filtered sequence is materialized before the loop so Remove does not modify the
            // list being enumerated.
            var parameters = Parameters.ToList().Where(parameter => parameter.Name.Token == "Filepath");
            foreach (var param in parameters.ToList())
            {
                Parameters.Remove(param);
            }
        }

        private void AddNewFilePathParameter(string key)
        {
            if(string.IsNullOrEmpty(key))
            {
                return;
            }
            AeIdentifier identifier = new AeIdentifier("Filepath");
            // The parameter name is flagged as enclosed; the value refers to the variable by its
            // key prefixed with @.
            identifier.IsEnclosed = true;

            AtlExpression expression = new AtlExpression(new AeIdentifier("@" + key));
            AtlSourceActionParameter param = new AtlSourceActionParameter(identifier, expression);
            Parameters.Add(param);
        }

        private bool ValidateDatasetName()
        {
            return ValidateDataset();
        }

        /// <summary>
        /// Validates the inner combo of the project source control against the project-source error
        /// message.
        /// </summary>
        private bool ValidateProjectSource()
        {
            string errorSource = Messages.ErrorProjectSource.Text;
            return DataPrepValidations.ValidateComboBoxSelection(ProjectSourceComboBox.ProjectSourceComboBox, ProjectSourceErrorProvider, errorSource);
        }

        private bool ValidateFilterSource()
        {
            string errorSource = Messages.ErrorFilterSource.Text;
            return DataPrepValidations.ValidateComboBoxSelection(FilterSourceComboBox, FilterSourceErrorProvider, errorSource);
        }

        /// <summary>
        /// Passes when the variable controls are hidden; otherwise checks the selection and value
        /// against the project archive, which may be null if it is not an IFileContext.
        /// </summary>
        private bool ValidateSelectedVariable()
        {
            if (!IsReportModelSharedActionCurrentlyShown)
            {
                return true;
            }

            var projectFileContext = JaldaLinContext.ProjectController?.GetArchive() as IFileContext;

            return DataPrepValidations.ValidateSelectedVariable(VariablesComboBox, CurrentVariableValue, VariableErrorProvider, projectFileContext);
        }

        private bool ValidateTree()
        {
            // Without a browser container no field selection is needed; with one, an empty or null
            // selection shows a toast and fails.
            if (Controls[^1] is not DataPrepReadFromSharedActionBrowserContainerWPF browserContainer)
            {
                return true;
            }

            if (browserContainer.DPxRMDBrowser.ReportTree.SelectItems is not null && 
                browserContainer.DPxRMDBrowser.ReportTree.SelectItems.Count > 0)
            {
                return true;
            }

            ToastNotification.ShowError("Please select at least one field from Field Selection");

            return false;
        }

        /// <summary>
        /// Every validator runs before the results are combined, so all error providers update in
        /// one pass instead of stopping at the first failure.
        /// </summary>
        private bool ValidateAllFields()
        {
            bool isFilterSourceValid = ValidateFilterSource();
            bool isDatasetNameValid = ValidateDatasetName();
            bool isProjectSourceValid = ValidateProjectSource();
            bool isValidVariable = ValidateSelectedVariable();
            bool isValidTree = ValidateTree();
            if (isFilterSourceValid && isProjectSourceValid && isDatasetNameValid && isValidVariable && isValidTree)
            {
                return true;
            }

            return false;
        }

        private void ClearErrorsWhenFilterChange()
        {
            DataPrepValidations.ClearError(ErrorProvider);
            DataPrepValidations.ClearError(ProjectSourceErrorProvider);
            DataPrepValidations.ClearError(VariableErrorProvider);
        }

        /// <summary>
        /// Each read runs the full validation with its side effects, including error providers and
        /// the possible toast.
        /// </summary>
        public override bool IsPanelValid => ValidateAllFields();

        /// <summary>
        /// Replaces the working copy with the given info and rebuilds from it.
        /// </summary>
        public override void BuildReadControl(AtlCommandInfo updatedCommandInfo)
        {
            CommandInfoClone = updatedCommandInfo;
            BuildReadControl();
        }

        /// <summary>
        /// Requires CommandInfo.Command to be an AtlReadFromSource, because the casts fail
        /// otherwise. A new command is built from its source name and raw query, then its
        /// destination and parameters are copied across.
        /// </summary>
        private void ResolveCommandInfoClone()
        {
            var readFromSourceCommand = new AtlReadFromSource(
                new AeIdentifier(((AtlReadFromSource)CommandInfo.Command).SharedAction.Token), ((AtlReadFromSource)CommandInfo.Command).RawSelectQuery);
            
            CommandInfoClone = new AtlCommandInfo(readFromSourceCommand);
            ((AtlReadFromSource)CommandInfoClone.Command).DestinationDataset = ((AtlReadFromSource)CommandInfo.Command).DestinationDataset;
            ((AtlReadFromSource)CommandInfoClone.Command).Parameters.AddRange(((AtlReadFromSource)CommandInfo.Command).Parameters);
        }
    }
}
