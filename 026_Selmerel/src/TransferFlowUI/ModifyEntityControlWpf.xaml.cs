/*
 * Lets the user pick one bulk modification action from a combo box and shows an editor control for
 * that action. The combo offers either the entity actions or the field actions, depending on
 * ShowEntityModificationActions. Each new selection replaces the hosted editor with a freshly
 * built one. Reset is passed on to that editor, while Apply only raises ApplyClicked.
 * GetBulkOperation asks BulkOperationFactory for an operation matching the combo's current value
 * and attaches the context the hosted editor supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI;

public partial class ModifyEntityControlWpf : BaseUserControlWPF, IDataModelBulkOperationControl
{
  public event EventHandler ApplyClicked;

  /// <summary>
  /// Read only when the data type editor is built, so a value set afterwards does not reach an
  /// editor that already exists.
  /// </summary>
  public IDbProvider DbProvider { get; set; }

  private bool _showEntityModificationActions;

  public bool ShowEntityModificationActions
  {
    get => _showEntityModificationActions;
    set
    {
      // Returning early when the flag is unchanged avoids rebuilding the filter and resetting the
      // user's current selection.
      if (_showEntityModificationActions == value)
        return;

      _showEntityModificationActions = value;
      // Swaps the combo's list to the other group, then selects EntityPrefix for entities or
      // FieldAllowsNull for fields.
      ActionComboBoxWpf.EnumFilter = GetFilteredActions();
      ActionComboBoxWpf.CurrentEnumValue = value ? ModificationActionType.EntityPrefix : ModificationActionType.FieldAllowsNull;
    }
  }

  /// <summary>
  /// Written only in OnSelectionChanged; GetBulkOperation reads the combo directly instead of this
  /// property.
  /// </summary>
  private ModificationActionType SelectedAction { get; set; }

  /// <summary>
  /// These two arrays decide which values the combo offers, and GetControlForAction must map every
  /// value in both of them.
  /// </summary>
  private readonly ModificationActionType[] _entityModificationTypes =
    {
      ModificationActionType.EntityPrefix, 
      ModificationActionType.EntitySuffix, 
      ModificationActionType.EntityRemove, 
      ModificationActionType.EntityChangeType, 
      ModificationActionType.EntitySchema, 
      ModificationActionType.EntityLetterCase
    };
    
  private readonly ModificationActionType[] _fieldModificationTypes =
    {
      ModificationActionType.FieldSetSCDType, 
      ModificationActionType.FieldSetActiveRowIdentifier, 
      ModificationActionType.FieldMarkAsTransactionKey, 
      ModificationActionType.FieldMarkAsBusinessKey, 
      ModificationActionType.FieldMarkAsPrimaryKey, 
      ModificationActionType.FieldAllowsNull, 
      ModificationActionType.FieldSetDefaultValue, 
      ModificationActionType.FieldSetScale, 
      ModificationActionType.FieldSetLength,
      ModificationActionType.FieldSetDataType,
      ModificationActionType.FieldSuffix, 
      ModificationActionType.FieldPrefix
    };

  public ModifyEntityControlWpf()
  {
    InitializeComponent();

    // Setting DataContext to this control lets the XAML bindings resolve against its own
    // properties.
    DataContext = this;

    // Handlers are attached before InitializeLayout, so the selections made there reach
    // OnSelectionChanged.
    AddDelegates();
    InitializeLayout();
  }

  private void InitializeLayout()
  {
    // The flag is still false during construction, so the field list is loaded and the selection
    // ends on FieldAllowsNull.
    ActionComboBoxWpf.EnumType = typeof(ModificationActionType);
    ActionComboBoxWpf.EnumFilter = GetFilteredActions();
    ActionComboBoxWpf.SelectedItem = ShowEntityModificationActions ? 
      ModificationActionType.EntityPrefix : 
      ModificationActionType.FieldAllowsNull;
    ActionComboBoxWpf.SelectedIndex = 0;
    ActionComboBoxWpf.CurrentEnumValue = ModificationActionType.FieldAllowsNull;
    GroupBox.Header = Localizable.Strings.BulkAction;
  }

  private void AddDelegates()
  {
    ButtonApply.Click += (_, _) => Apply();
    ButtonReset.Click += (_, _) => Reset();
    ActionComboBoxWpf.SelectionChanged += OnSelectionChanged;
  }

  private void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
  {
    // Events that only remove a selection are ignored, so the current editor stays in place.
    if (e.AddedItems.Count == 0)
      return;

    SelectedAction = (ModificationActionType) ActionComboBoxWpf.CurrentEnumValue;
    // A new editor is built on every change, so anything typed into the previous editor is
    // discarded.
    ContentControl.Content = GetControlForAction(SelectedAction);
  }

  /// <summary>
  /// Builds a new list of boxed enum values on each call, so the shared arrays themselves are never
  /// handed to the combo.
  /// </summary>
  private List<object> GetFilteredActions() => 
    (_showEntityModificationActions ? 
      _entityModificationTypes :
      _fieldModificationTypes)
        .Cast<object>()
        .ToList();

  public void Apply() => 
    ApplyClicked?.Invoke(this, EventArgs.Empty);

  /// <summary>
  /// Does nothing when there is no hosted editor or when it does not implement
  /// IProvidesBulkOperationContext.
  /// </summary>
  public void Reset() => 
    (ContentControl.Content as IProvidesBulkOperationContext)?.Reset();

  private object GetControlForAction(ModificationActionType action) =>
    action switch
    {
      ModificationActionType.EntityPrefix => new ModifyPrefixSuffixControlWpf(true),
      ModificationActionType.EntitySuffix => new ModifyPrefixSuffixControlWpf(false),
      ModificationActionType.EntityRemove => new RemoveSubstringControlWpf(),
      ModificationActionType.EntityChangeType => new ModifyEntityTypeControlWpf(),
      ModificationActionType.EntitySchema => new ModifyEntitySchemaControlWpf(),
      ModificationActionType.EntityLetterCase => new ModifyLetterCaseControlWpf(),
        
      ModificationActionType.FieldSetActiveRowIdentifier => new ModifySelectedRowIdentifierTypeControlWpf(),
      ModificationActionType.FieldSetSCDType => new ModifyScdTypeControlWpf(),
      ModificationActionType.FieldMarkAsTransactionKey => new ModifyTransactionFieldRoleControlWpf(),
      ModificationActionType.FieldMarkAsBusinessKey => new ModifyBusinessKeyControlWpf(),
      ModificationActionType.FieldMarkAsPrimaryKey => new ModifyPrimaryKeyControlWpf(),
      ModificationActionType.FieldAllowsNull => new ModifyAllowsNullControlWpf(),
      ModificationActionType.FieldSetDefaultValue => new ModifyDefaultValueControlWpf(),
      ModificationActionType.FieldSetScale => new ModifyScaleControlWpf(),
      ModificationActionType.FieldSetLength => new ModifyLengthControlWpf(),
      ModificationActionType.FieldSuffix => new ModifyPrefixSuffixControlWpf(isPrefix: false),
      ModificationActionType.FieldPrefix => new ModifyPrefixSuffixControlWpf(isPrefix: true),
      ModificationActionType.FieldSetDataType => new ModifyDataTypeControlWpf(DbProvider),
        
      _ => throw new ArgumentOutOfRangeException(Localizable.Messages.UnkownControlForAction.Text)
    };

  public IDataModelBulkOperationStrategy GetBulkOperation()
  {
    var control = ContentControl.Content as IProvidesBulkOperationContext;
    // The operation is built from the combo's current enum value rather than from SelectedAction.
    var action = BulkOperationFactory.CreateOperation((ModificationActionType) ActionComboBoxWpf.CurrentEnumValue!);

    // Context stays null when the hosted editor is missing or cannot supply a bulk operation
    // context.
    action.Context = control?.GetBulkOperationContext();

    return action;
  }
}
