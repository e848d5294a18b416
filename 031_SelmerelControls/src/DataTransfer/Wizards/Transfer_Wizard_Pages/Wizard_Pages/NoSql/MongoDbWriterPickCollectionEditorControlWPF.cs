namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;

using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Transfer;
using Transfer.Dataflow;

/// <summary>
/// Picker page for MongoDbWriter component
/// </summary>
public partial class MongoDbWriterPickCollectionEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Member variable for _Refreshing
    /// </summary>
    bool _Refreshing = false;

    /// <summary>
    /// Returns the currently selected instance
    /// </summary>
    private DataflowItemDataDestinationMongoDb CurrentInstance => Action as DataflowItemDataDestinationMongoDb;

    /// <summary>
    /// Instantiates Picker page's objects
    /// </summary>
    public MongoDbWriterPickCollectionEditorControlWPF()
    {
        InitializeComponent();

        checkBoxTruncateCollection.Click += CheckBoxTruncateTable_CheckedChanged;
        pickCollectionRadio.Click += PickCollectionRadio_CheckedChanged;
        createReplaceRadio.Click += CreateReplaceRadio_CheckedChanged;
        comboBoxPickCollection.SelectionChanged += ComboBoxCollection_SelectedIndexChanged;
        comboBoxCreateAndReplace.LostFocus += ComboBoxCreateAndReplace_LostFocus;
    }

    /// <summary>
    /// Handles the CheckedChanged event for PickCollectionRadio.
    /// </summary>
    /// <remarks>
    /// If pick collection is checked, the collection picker and the truncate option are enabled for user input.
    /// </remarks>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void PickCollectionRadio_CheckedChanged(object sender, EventArgs e)
    {
        // Click fires on both check and uncheck paths; only acting when checked keeps the two
        // radio handlers from undoing each other.
        if (!pickCollectionRadio.IsChecked.GetValueOrDefault() || _Refreshing)
            return;

        comboBoxPickCollection.IsEnabled = true;
        comboBoxCreateAndReplace.IsEnabled = false;
        comboBoxCreateAndReplace.Text = string.Empty;
        checkBoxTruncateCollection.IsEnabled = true;
        comboBoxCreateAndReplace.SelectedItem = string.Empty;
        CurrentInstance.DbWriterOptions.CreateNewTable = false;
        mongoDbWriterControl.HandleVisibilityOfOptionsForNewTable();
    }

    /// <summary>
    /// Handles the CheckedChanged event for CreateReplaceRadio.
    /// </summary>
    /// <remarks>
    /// If create and replace is checked, the create and replace combo box is enabled for user input.
    /// </remarks>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void CreateReplaceRadio_CheckedChanged(object sender, EventArgs e)
    {
        if (!createReplaceRadio.IsChecked.GetValueOrDefault() || _Refreshing)
            return;

        comboBoxPickCollection.IsEnabled = false;
        // Carries the picked name into the editable box so switching modes keeps the current
        // target as the default for create/replace.
        comboBoxCreateAndReplace.Text = comboBoxPickCollection.SelectedItem?.ToString();
        comboBoxPickCollection.SelectedItem = string.Empty;
        comboBoxCreateAndReplace.IsEnabled = true;
        checkBoxTruncateCollection.IsEnabled = false;
        CurrentInstance.DbWriterOptions.CreateNewTable = true;
        mongoDbWriterControl.HandleVisibilityOfOptionsForNewTable();
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event for the comboBoxCollection ComboBox.
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void ComboBoxCollection_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedItem becomes null when Items is cleared during refresh and is set to an empty
        // string by the create/replace handler, so both are ignored.
        if (_Refreshing || comboBoxPickCollection.SelectedItem == null)
            return;

        if (comboBoxPickCollection.SelectedItem.ToString() != string.Empty)
        {
            RaiseCollectionChangedEvent(comboBoxPickCollection.SelectedItem.ToString());
        }
    }

    /// <summary>
    /// Handles the LostFocus event for the create and replace combo box.
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void ComboBoxCreateAndReplace_LostFocus(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // Applied on focus loss rather than per keystroke, so metadata is regenerated once per
        // typed name; blank or whitespace-only names are ignored.
        if (comboBoxCreateAndReplace.Text.ToString().Trim() != string.Empty)
        {
            RaiseCollectionChangedEvent(comboBoxCreateAndReplace.Text.ToString().Trim());
        }
    }

    /// <summary>
    /// Applies a changed collection name and regenerates the metadata of the layout.
    /// </summary>
    /// <param name="collectionName">The collectionName parameter</param>
    private void RaiseCollectionChangedEvent(string collectionName)
    {
        try
        {
            var mongoItemData = (DataflowItemDataDestinationMongoDb)Action;

            // Same name means no change, so the layout and keys are not regenerated.
            if (collectionName == mongoItemData.MongoCollectionName)
                return;

            mongoItemData.MongoCollectionName = collectionName;

            var mongoCollectionJSON = "[]";

            // A listed collection yields its JSON; an unknown name keeps "[]", so metadata is
            // built from an empty document unless the user keeps the existing layout.
            if (comboBoxPickCollection.Items.Contains(collectionName))
                mongoCollectionJSON = mongoItemData.GetJSON();
            else if (IsLayoutNotEmpty(mongoItemData) &&
                     InfoBoxWPF.ShowYesNo(Localization.Localizable.Strings.CollectionNotExistsDoYouWantToKeppExistingLayout) == System.Windows.MessageBoxResult
                         .No)
            {
                // Only asked when the layout has content; answering No drops the existing layout
                // before regeneration.
                mongoItemData.Layout.Referenced.Clear();
            }

            mongoItemData.GenerateMeta(mongoCollectionJSON, collectionName);
            (mongoDbWriterControl.CurrentInstance as DataflowItemDataDestinationMongoDb).Layout = mongoItemData.Layout;

            mongoDbWriterControl.RefreshKeys();
        }
        catch (Exception ex)
        {
            // Any failure here, including the cast of Action, is reported to the user instead of
            // escaping the UI event.
            InfoBoxWPF.ShowError(ex, ex.Message);
        }
    }

    /// <summary>
    /// Verifies that the layout holds at least one element with content.
    /// </summary>
    /// <param name="mongoItemData">The MongoDB destination item data</param>
    private bool IsLayoutNotEmpty(DataflowItemDataDestinationMongoDb mongoItemData)
    {
        var layoutList = mongoItemData.Layout.Referenced;

        // Only the first top-level element is inspected; it counts as content if it has any field,
        // reference or child.
        return layoutList.Count > 0
            && layoutList[0].Fields.Count + layoutList[0].Referenced.Count + layoutList[0].Children.Count > 0;
    }

    /// <summary>
    /// Handles the CheckedChanged event for CheckBoxTruncateTable.
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void CheckBoxTruncateTable_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // A null IsChecked is stored as false.
        CurrentInstance.DbWriterOptions.TruncateCollection = checkBoxTruncateCollection.IsChecked.GetValueOrDefault();
    }

    /// <summary>
    /// Refreshes the view from the current instance.
    /// </summary>
    protected override void RefreshView()
    {
        // Suppresses every handler below while controls are set from the instance, so programmatic
        // changes are not written back or treated as user edits. It is reset only at the end; the
        // early return below leaves it set.
        _Refreshing = true;
        var _itemAction = Action as IHasLayout;
        var currentInstance = (DataflowItemDataDestinationMongoDb)Action;

        // Both casts yield null for anything that is not a MongoDB destination, so this returns
        // when Action has no usable instance.
        if (_itemAction is null && currentInstance is null)
            return;

        if (currentInstance is not null)
        {
            comboBoxPickCollection?.Items?.Clear();
            // Materialized once so both combo boxes get the same list without asking the instance
            // for collection names twice.
            var names = currentInstance.GetCollectionNames().Cast<object>().ToArray();
            names.ForEach(e => comboBoxPickCollection?.Items?.Add(e));

            comboBoxCreateAndReplace?.Items?.Clear();
            names.ForEach(e => comboBoxCreateAndReplace?.Items?.Add(e));

            // Set Current Options in local view
            comboBoxPickCollection.Text = CurrentInstance.DbWriterOptions.CreateNewTable
                ? string.Empty
                : currentInstance.MongoCollectionName;

            // Exactly one of the two boxes shows the collection name, chosen by CreateNewTable,
            // matching which radio is checked below.
            comboBoxCreateAndReplace.Text = CurrentInstance.DbWriterOptions.CreateNewTable
                ? currentInstance.MongoCollectionName
                : string.Empty;
        }

        // Match
        mongoDbWriterControl.CurrentInstance = CurrentInstance;
        mongoDbWriterOptionsControl.Options = CurrentInstance.DbWriterOptions;
        checkBoxTruncateCollection.IsChecked = CurrentInstance.DbWriterOptions.TruncateCollection;
        pickCollectionRadio.IsChecked = !CurrentInstance.DbWriterOptions.CreateNewTable;
        createReplaceRadio.IsChecked = CurrentInstance.DbWriterOptions.CreateNewTable;

        // Enabled states mirror the radio handlers: truncate only applies when picking an existing
        // collection.
        comboBoxCreateAndReplace.IsEnabled = CurrentInstance.DbWriterOptions.CreateNewTable;
        comboBoxPickCollection.IsEnabled = !CurrentInstance.DbWriterOptions.CreateNewTable;
        checkBoxTruncateCollection.IsEnabled = !CurrentInstance.DbWriterOptions.CreateNewTable;

        _Refreshing = false;
    }
}
