/*
 * Edits a read-from-dataset command in a WPF panel. The dataset list from CommandInfo fills a
 * combo box, and the chosen name becomes CurrentDataset, from which GetUpdatedReadCommand builds a
 * new AtlReadFromDataset. RefreshView rebuilds the panel while _ModifiedByRefresh is set, so the
 * selection changes made by code are ignored by the user-selection handler.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;

/// <summary>
/// Interaction class for DataPrepReadFromDatasetWPF.xaml
/// </summary>
public partial class DataPrepReadFromDatasetWPF : DataPrepReadControlBaseWPF
{
    public DataPrepReadFromDatasetWPF()
    {
        InitializeComponent();

        CustomInitialization();
        AdjustDatasetPanelAlignmentandParent(DataSetReadGrid, 0, 3, 2, new  System.Windows.Thickness(0,10,0,10));

    }

    private void CustomInitialization()
    {
        SetEventsToControls();
        LocalizeStrings();
    }

    protected override void RefreshView()
    {
        BuildReadControl();
    }

    private string _CurrentDataset;

    /// <summary>
    /// An empty or null value is still stored but skips syncing the combo box and raising the
    /// read-source change.
    /// </summary>
    private string CurrentDataset
    {
        get => _CurrentDataset;

        set
        {
            _CurrentDataset = value;

            if (string.IsNullOrEmpty(CurrentDataset)) return;

            UpdateCurrentDataset();
            OnReadSourceChanged();
        }
    }

    private AtlDatasetInfoList _DatasetInfoList;

    private AtlDatasetInfoList DatasetInfoList
    {
        get => _DatasetInfoList;

        set
        {
            _DatasetInfoList = value;
            UpdateDatasetComboBox();
        }
    }

    private void SetEventsToControls()
    {
        DatasetComboBox.SelectionChanged += DatasetComboBoxOnSelectionChangeCommitted;

    }

    /// <summary>
    /// SelectedItem is used when present; otherwise the typed text is used. The order matters: the
    /// unique dataset name is derived before the change is raised and the combo box is validated.
    /// </summary>
    private void DatasetComboBoxOnSelectionChangeCommitted(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if(DatasetComboBox.SelectedItem != null)
        {
            CurrentDataset = DatasetComboBox.SelectedItem.ToString();
        }
        else
        {
            CurrentDataset = DatasetComboBox.Text;
        }
        
        UpdateDatasetName();
        OnReadSourceChanged();

        ValidateDatasetComboBox();
    }

    private void UpdateCurrentDataset()
    {
        // A name not among the items leaves the combo box selection unchanged.
        if (!DatasetComboBox.Items.Contains(CurrentDataset)) return;

        DatasetComboBox.SelectedItem = CurrentDataset;
    }

    private void UpdateDatasetComboBox()
    {
        var atlDatasetInfoList = DatasetInfoList?.Where(dataset => !dataset.Name.Equals(Localizable.Strings.Null));

        // Items are cleared before the null check, so a null list leaves the combo box empty.
        DatasetComboBox.Items.Clear();

        if (atlDatasetInfoList == null) return;

        foreach (var dataset in atlDatasetInfoList)
        {
            DatasetComboBox.Items.Add(dataset.Name);
        }
    }

    public override void BuildMeta()
    {
        // When the current dataset is not in the list, Meta keeps its previous value.
        if (!DatasetInfoList.Contains(CurrentDataset)) return;

        Meta = DatasetInfoList[CurrentDataset].Meta;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        ReadGroupBox.Header = Localizable.Commands.AtlReadFromDataset.MenuItemText;
    }

    private void BuildReadControl()
    {
        // The flag makes the handler return early for SelectionChanged events raised while the
        // list and selection are set below.
        _ModifiedByRefresh = true;

        base.BuildReadControl(CommandInfo);
        var command = CommandInfo.Command as AtlReadFromDataset;
        // The list must be set before CurrentDataset, because selecting a name requires it to
        // already be among the combo box items.
        DatasetInfoList = CommandInfo.NamedDatasets;
        CurrentDataset = command?.Dataset.Token;

        _ModifiedByRefresh = false;
    }

    public override AtlRead GetUpdatedReadCommand()
    {
        // A null dataset yields an identifier built from an empty string.
        return new AtlReadFromDataset(new AeIdentifier(CurrentDataset??string.Empty));
    }

    private void UpdateDatasetName()
    {
        DatasetName = GetUniqueDatasetName(CurrentDataset);
    }


    private bool ValidateDatasetComboBox()
    {
        var message = Localizable.Messages.ErrorUseDataset.Text;
        return DataPrepValidations.ValidateComboBoxSelection(DatasetComboBox, DatasetErrorProvider, message);
    }

    private bool ValidateDatasetTextBox()
    {
        return ValidateDataset();
    }

    public bool ValidateAllFields()
    {
        // Both checks run before combining, so each one updates its own error display.
        var isComboBoxValid = ValidateDatasetComboBox();
        var isTextBoxValid = ValidateDatasetTextBox();

        return isComboBoxValid && isTextBoxValid;
    }

    /// <summary>
    /// Each read reruns both validations.
    /// </summary>
    public override bool IsPanelValid => ValidateAllFields();
}
