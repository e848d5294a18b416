/*
 * Shows the entity selected in a data model document in a side panel and writes the panel's edits
 * back to the document. RefreshView copies the action's entity table data into the text boxes, the
 * entity type combo and the SCD check box, while _modifiedByRefresh keeps the change handlers from
 * treating those assignments as user edits. A lost focus on the table, schema or definition box,
 * an SCD click or an entity type change clones the current action, copies every control value onto
 * the clone and commits it through a DataModelModifier that notifies observers. Renames go through
 * a separate modifier call, and the layout button edits a clone in a modal form and commits only
 * when its hash changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using static System.String;

namespace Selmerel.TransferFlowUI;

public partial class DataModelEntitySideControl : BaseUserControlWPF, IDataModelSideViewControl
{
    /// <summary>
    /// Set during RefreshView so that the SelectionChanged, LostFocus and Click handlers return
    /// early while the controls are being filled from the model.
    /// </summary>
    private bool _modifiedByRefresh;
    /// <summary>
    /// True while RenameEntity runs ObjectRenamed and NotifyObservers, so that a LostFocus raised
    /// during that work does not start a second rename.
    /// </summary>
    private bool _modifiedByFocus;
    private FlowDocumentItemAction _currentAction;
    private DataModelDocument _dataModelDocument;

    public DataModelEntitySideControl()
    {
        InitializeComponent();
        AddDelegates();
    }

    public Selmerel.Transfer.FlowDocumentItemAction CurrentAction
    {
        get => _currentAction;
        set
        {
            _currentAction = value;
            _currentAction = Document.CurrentAction;
            RefreshDispatcher();
        }
    }

    /// <summary>
    /// Off the UI thread, BeginInvoke queues the refresh to run later; on the UI thread the view
    /// refreshes at once.
    /// </summary>
    private void RefreshDispatcher()
    {
        // Refresh the view on the UI thread
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.BeginInvoke(this.RefreshView);
            return;
        }

        RefreshView();
    }

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        // Every control is re-enabled and shown first so that state from the previously displayed
        // entity does not carry over; FillCombo and EnableOrDisableEntityProperties then switch
        // off what the new entity needs.
        tableNameTextBox.IsEnabled = definitionTextBox.IsEnabled = definitionLabel.IsEnabled = enumComboBoxEntityType.IsEnabled = true;

        enumComboBoxEntityType.Visibility = entityTypeLabel.Visibility = Visibility.Visible;

        var di = CurrentAction?.ItemData as DataModelItemDataEntityTable;

        if (di == null) { return; }

        entityNameTextBox.Text = CurrentAction?.Name;
        tableNameTextBox.Text = di?.PhysicalName;
        schemaNameTextBox.Text = di?.TableInfo.Schema;
        definitionTextBox.Text = di?.Definition;

        // Order matters: FillCombo may enable the combo, and EnableOrDisableEntityProperties runs
        // after it so that a date-time dimension keeps the combo disabled.
        FillCombo(di.EntityType);

        EnableOrDisableEntityProperties(di);

        enumComboBoxEntityType.CurrentEnumValue = di?.EntityType;

        UpdateSCDCheckBox(di);

        _modifiedByRefresh = false;
    }

    private void EnableOrDisableEntityProperties(DataModelItemDataEntityTable entityTable)
    {
        // A date-time dimension keeps its table name, definition and type fixed, and an aggregate
        // wizard entity has the type combo and its label hidden.
        if (entityTable is IDateTimeDimension)
        {
            tableNameTextBox.IsEnabled = definitionTextBox.IsEnabled = definitionLabel.IsEnabled = enumComboBoxEntityType.IsEnabled = false;
        }

        if (entityTable is DataModelItemAggregateWizard)
        {
            enumComboBoxEntityType.Visibility = entityTypeLabel.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Offers six fixed entity types. If the entity's own type is one of the Data Vault system
    /// types, that type is added as a seventh entry so it can be displayed, and the combo is
    /// disabled so the type cannot be changed.
    /// </summary>
    private void FillCombo(DataModelEntityType entityType)
    {
        enumComboBoxEntityType.EnumType = typeof(DataModelEntityType);
        var enums = new List<object>
        {
            DataModelEntityType.Table,
            DataModelEntityType.View,
            DataModelEntityType.Dimension,
            DataModelEntityType.Structure,
            DataModelEntityType.HubSatellite,
            DataModelEntityType.LinkSatellite
        };

        if (DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().Contains(entityType))
        {
            enums.Add(entityType);
            enumComboBoxEntityType.IsEnabled = false;
        }
        else
        {
            enumComboBoxEntityType.IsEnabled = true;
        }

        enumComboBoxEntityType.EnumFilter = enums;
    }

    /// <summary>
    /// Only a dimension takes the SCD3/SCD6 flag from the check box; for any other type the item's
    /// stored flag is left as it was.
    /// </summary>
    private void UpdateSCD(DataModelItemDataEntityTable updatedItem)
    {
        if (updatedItem.EntityType == DataModelEntityType.Dimension)
        {
            updatedItem.DbLayout.AllowsScd3AndScd6FieldRoles = scdCheckBox.IsChecked is true;
        }
    }

    public DataModelDocument Document
    {
        get => this._dataModelDocument;
        set => this._dataModelDocument = value;
    }

    public DocumentWindowDataModelGeneralWpf CurrentDocumentWindow { get; set; }

    public void SetAndShow()
    {
        CurrentAction = _dataModelDocument.CurrentAction;
    }

    public DataModelSideViewType CurrentDataModelSideViewType => CurrentDocumentWindow.CurrentSideControlViewType;

    /// <summary>
    /// Edits a clone of the action in a modal form. Content hashes taken before and after the form
    /// decide whether anything changed: a cancelled dialog or equal hashes return without touching
    /// the document, and if either hash is null the change is committed anyway. This path updates
    /// the document directly and redraws the diagram instead of going through DataModelModifier.
    /// </summary>
    private void EntityOnLayoutButtonClicked(object sender, EventArgs e)
    {
        var action = CurrentAction.Clone();

        var itemData = action.ItemData as DataModelItemDataEntityTable;

        byte[] bytesBeforeEdit = Selmerel.Core.Common.ComputeHash(itemData);

        var form = new FormModifyElementWpf
        {
            ItemData = itemData,
            Title = Localizable.Strings.ModifyingElementsFor + CurrentAction.Name,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        bool? result = form.ShowDialog();


        if (result != true)
        {
            return;
        }

        byte[] bytesAfterEdit = Selmerel.Core.Common.ComputeHash(itemData);

        if (bytesBeforeEdit != null && bytesAfterEdit != null && bytesBeforeEdit.SequenceEqual(bytesAfterEdit))
        {
            return;
        }

        _dataModelDocument?.Update(action);
        CurrentDocumentWindow?.RefreshDiagram();
    }

    private void AddDelegates()
    {
        // Text boxes commit when they lose focus, not on each keystroke; the entity name has its
        // own handler because a rename goes through ObjectRenamed instead of an item data update.
        entityNameTextBox.LostFocus += RenameEntity;
        tableNameTextBox.LostFocus += UpdateEntity;
        schemaNameTextBox.LostFocus += UpdateEntity;
        definitionTextBox.LostFocus += UpdateEntity;
        scdCheckBox.Click += UpdateEntity;
        enumComboBoxEntityType.SelectionChanged += EnumComboBoxEntityType_SelectionChanged;
        entityLayoutButton.Click += EntityOnLayoutButtonClicked;
    }

    private void EnumComboBoxEntityType_SelectionChanged(object sender, EventArgs e)
    {
        if (_modifiedByRefresh) { return; }

        var itemData = CurrentAction?.ItemData as DataModelItemDataEntityTable;

        if (itemData is null) { return; }

        FlowDocumentItemAction updatedAction = CurrentAction?.CloneWithXmlSerialization();
        var updatedItem = updatedAction?.ItemData as DataModelItemDataEntityTable;

        // A value that does not parse as DataModelEntityType keeps the clone's existing type.
        updatedItem.EntityType = EnumProcessor.TryParse(enumComboBoxEntityType.CurrentEnumValue.ToString(), out DataModelEntityType enumVal) ? enumVal : updatedItem.EntityType;

        // The check box is updated for the new type before UpdateItemData reads it in UpdateSCD.
        // Example: switching Table to Dimension checks the box from the item's stored
        // AllowsScd3AndScd6FieldRoles flag, so UpdateSCD writes that same value back; switching to
        // any other type unchecks and collapses the box, and UpdateSCD skips.
        UpdateSCDCheckBox(updatedItem);
        UpdateItemData(updatedAction);
    }

    private void RenameEntity(object sender, EventArgs e)
    {
        if (_modifiedByRefresh)
        {
            return;
        }

        if (_modifiedByFocus)
        {
            return;
        }

        // An unchanged name is ignored, and an invalid one shows an error and puts the current
        // name back in the box.
        if (CurrentAction.Name == entityNameTextBox.Text)
        {
            return;
        }

        if (!IsValidName(entityNameTextBox.Text))
        {
            entityNameTextBox.Text = CurrentAction.Name;
            return;
        }

        _modifiedByFocus = true;
        var modifier = new DataModelModifier(Document, String.Format(Localizable.Strings.ModifyP0, CurrentAction.Name));

        try
        {
            // The rename is scoped to the document's current view name. A failure shows the
            // exception message instead of propagating, and the finally block clears
            // _modifiedByFocus on both paths.
            modifier.ObjectRenamed(entityNameTextBox.Text, CurrentAction.Name, Document.CurrentView.Name);
            modifier.NotifyObservers();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex.Message);
        }
        finally
        {
            _modifiedByFocus = false;
        }
    }

    private void UpdateEntity(object sender, EventArgs e)
    {
        if (_modifiedByRefresh)
        {
            return;
        }

        // Only entity table items are handled; the edit is made on a clone, so the current action
        // stays unchanged until the modifier commits.
        var itemData = CurrentAction?.ItemData as DataModelItemDataEntityTable;

        if (itemData is null) { return; }

        FlowDocumentItemAction updatedAction = CurrentAction?.CloneWithXmlSerialization();

        UpdateItemData(updatedAction);
    }

    /// <summary>
    /// Copies every editable control into the cloned item, not only the one that raised the event,
    /// so that one handler commits all pending edits in a single update.
    /// </summary>
    private void UpdateItemData(FlowDocumentItemAction updatedAction)
    {
        var updatedItem = updatedAction?.ItemData as DataModelItemDataEntityTable;

        updatedItem.PhysicalName = this.tableNameTextBox.Text;
        updatedItem.TableInfo.Schema = this.schemaNameTextBox.Text;
        updatedItem.Definition = this.definitionTextBox.Text;
        updatedItem.EntityType = EnumProcessor.TryParse(enumComboBoxEntityType.CurrentEnumValue.ToString(), out DataModelEntityType enumVal) ? enumVal : updatedItem.EntityType;
        UpdateSCD(updatedItem);

        var modifier = new DataModelModifier(Document, string.Format(Localizable.Strings.ModifyP0, CurrentAction?.Name));
        modifier.Update(updatedAction);
        modifier.NotifyObservers();
    }

    /// <summary>
    /// The box is checked only for a dimension with the flag set, labelled only for dimensions, and
    /// visible only for dimensions that are not date-time dimensions.
    /// </summary>
    private void UpdateSCDCheckBox(DataModelItemDataEntityTable itemData)
    {
        if (itemData is null) { return; }

        scdCheckBox.IsChecked = itemData.EntityType == DataModelEntityType.Dimension && itemData.DbLayout.AllowsScd3AndScd6FieldRoles;
        scdCheckBox.Content = itemData.EntityType == DataModelEntityType.Dimension ? "Show Options for SCD3 and SCD6" : string.Empty;
        scdCheckBox.Visibility = itemData.EntityType == DataModelEntityType.Dimension && !(itemData is IDateTimeDimension)
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    /// <summary>
    /// Shows an error naming the rejected text when CoreCommon.IsValidName refuses it.
    /// </summary>
    private bool IsValidName(string name)
    {
        if (!CoreCommon.IsValidName(name))
        {
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0IsNotAValidName_AValidViewNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, name));
            return false;
        }

        return true;
    }
}
