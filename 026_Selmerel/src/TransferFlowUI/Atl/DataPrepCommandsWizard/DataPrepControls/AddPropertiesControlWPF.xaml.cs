/*
 * Edits the settings of a column added by a data-prep expression-map step: its name, header, data
 * type, value expression and where it goes. RefreshView copies the AddColumnProperties model into
 * the controls, and the control event handlers copy user edits back, while the _ModifiedByRefresh
 * flag stops handlers from running as code sets values. The column position is held zero-based in
 * AddProperties.Index but shown one-based in the numeric box, so the index is incremented before
 * display and decremented after reading. Callers supply column metadata through SetExpressionMeta
 * before a refresh and call ValidateAllRequiredFields to check every field at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;

public partial class AddPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
{
    public AddColumnProperties AddProperties { get; set; } = new();
    /// <summary>
    /// Casts the base Action on each access, so the control works only when the edited item is a
    /// DataflowItemDataExpressionMap; its Layout.Fields.Count bounds the column position.
    /// </summary>
    private DataflowItemDataExpressionMap CurrentActionInstance => (DataflowItemDataExpressionMap)Action;
    /// <summary>
    /// Columns offered as move references and used for the name-uniqueness check; set only through
    /// SetExpressionMeta.
    /// </summary>
    private IMetaObject ColumnMeta { get; set; }

    public AddPropertiesControlWPF()
    {
        InitializeComponent();
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        SetEventsToControls();
        FillDataTypeCombo();
        PositionComboBox.EnumType = typeof(AddColumnPositions);
    }

    protected override void RefreshView()
    {
        // These run before _ModifiedByRefresh is set, so their handlers are not suppressed; if the
        // position selection changes to Index, its handler lays out the index controls in the
        // panel.
        UpdateProperties(); UpdatePositionBox();
        UpdatePositionSubControls();
        // Set so that assigning the numeric box value below does not run
        // IndexNumericUpDownOnValueChanged and overwrite the index.
        _ModifiedByRefresh = true;
        // Converts the stored index to one-based, clamps it, shows it, then converts back. With 3
        // fields, an Index of 5 stays 5 (increment stops at 4), is clamped to 4, shown as 4 and
        // stored as 3, the slot after the last field.
        IncrementIndex();
        CheckIndexBounds();
        IndexNumericUpDown.Value = AddProperties.Index;
        DecrementIndex();


        _ModifiedByRefresh = false;
    }

    private void SetEventsToControls()
    {
        NameTextBox.TextChanged += NameLabelOnTextChanged;
        NameTextBox.LostFocus += NameTextBoxOnLostFocus;

        IndexNumericUpDown.ValueChanged += IndexNumericUpDownOnValueChanged;
        IndexNumericUpDown.LostFocus += IndexNumericUpDown_LostFocus;

        HeaderTextBox.LostFocus += HeaderTextBoxOnLostFocus;
        HeaderTextBox.TextChanged += HeaderTextBox_TextChanged;

        PositionComboBox.SelectionChanged += PositionComboBoxOnSelectedValueChanged;

        ReferenceComboBox.SelectionChanged += ReferenceComboBox_SelectedIndexChanged;

        ValueExpressionBox.ExpressionChanged += ExpressionBoxOnExpressionChanged;

        DataTypeEnumComboBox.SelectionChanged += DataTypeEnumComboBoxOnSelectionChanged;
    }

    private void DataTypeEnumComboBoxOnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The combo offers only the data types listed in FillDataTypeCombo.
        AddProperties.ColumnDataType = (DataType)DataTypeEnumComboBox.CurrentEnumValue;
    }

    private void ReferenceComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The index follows the reference column first; the check then shows an error when no
        // reference is chosen.
        SetIndexByReference();
        ValidateReference();
    }

    private void PositionComboBoxOnSelectedValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        var selectedPosition = (AddColumnPositions)PositionComboBox.CurrentEnumValue;

        // Lays out the controls for the chosen mode, sets the index for Start or End, and clears
        // any earlier reference choice and its error so a new one must be picked.
        ShowControl(selectedPosition);
        SetIndexValue(selectedPosition);
        ResetReferenceComboBox();
    }

    private void HeaderTextBox_TextChanged(object sender, EventArgs e)
    {
        // Not guarded by the refresh flag, so this also runs when UpdateProperties sets the header
        // text.
        AddProperties.HeaderText = HeaderTextBox.Text;
        ValidateHeader();
    }

    private void HeaderTextBoxOnLostFocus(object sender, EventArgs e)
    {
        AssignNameIfHeaderEmpty();
    }

    private void NameLabelOnTextChanged(object sender, EventArgs e)
    {
        AddProperties.ColumnName = NameTextBox.Text;
        ValidateName();
    }

    private void IndexNumericUpDownOnValueChanged(object sender, EventArgs e)
    {
        // Only the numeric box's own events are handled.
        if (sender is not SelmerelNumericBox)
        {
            return;
        }
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The box shows a one-based position, so 2 in the box becomes Index 1; DecrementIndex does
        // not go below zero, so 0 in the box stores Index 0.
        AddProperties.Index = (int)IndexNumericUpDown.Value!;
        DecrementIndex();
    }

    private void IndexNumericUpDown_LostFocus(object sender, EventArgs e)
    {
        if (!IndexNumericUpDown.Value.HasValue)
        {
            return;
        }

        // Zero lies below the box minimum of 1; the index is raised to one-based, written to the
        // box with the change handler suppressed, then lowered back, so with Index 0 the box ends
        // showing 1.
        if (IndexNumericUpDown.Value ==0)
        {
            IncrementIndex();
            UpdateNumericUpDownText();
            DecrementIndex();
        }

    }

    private void NameTextBoxOnLostFocus(object sender, EventArgs e)
    {
        AssignNameIfHeaderEmpty();
        // Rewrites every control from the model, which also rebuilds the expression interpreter.
        UpdateProperties();
    }

    private void ExpressionBoxOnExpressionChanged(object sender, EventArgs e)
    {
        ValidateValueExpressionBox();
        // Validation runs first; a non-empty box stores its VariableParameterizedExpression rather
        // than its displayed Text.
        if (ValueExpressionBox.Text == string.Empty)
        {
            AddProperties.ExpressionText = string.Empty;
            return;
        }

        AddProperties.ExpressionText = ValueExpressionBox.VariableParameterizedExpression;
    }

    private void FillDataTypeCombo()
    {
        // Limits the selectable data types to these six; the combo starts on String.
        List<object> filterList = new()
        {
            DataType.Integer, DataType.Decimal, DataType.String, DataType.Date, DataType.Boolean, DataType.Any
        };
        DataTypeEnumComboBox.EnumType = typeof(DataType);
        DataTypeEnumComboBox.EnumFilter = filterList;
        DataTypeEnumComboBox.CurrentEnumValue = DataType.String;
    }

    /// <summary>
    /// Must be called before RefreshView or validation, since FillReferenceComboBox and
    /// ValidateName read ColumnMeta's members.
    /// </summary>
    public void SetExpressionMeta(IMetaObject metaObject)
    {
        ColumnMeta = metaObject;
    }

    /// <summary>
    /// Sets the Index value of the selected column
    /// based on the selection from the position combobox.
    /// </summary>
    /// <param name="selectedPosition"></param>
    private void SetIndexValue(AddColumnPositions selectedPosition)
    {
        // Index, MoveBefore and MoveAfter leave the index unchanged here; the move modes set it
        // later from the chosen reference column.
        switch (selectedPosition)
        {
            case AddColumnPositions.Start:
                AddProperties.Index = 0;
                break;
            case AddColumnPositions.End:
                // The zero-based slot after the last field, e.g. 3 when there are three fields.
                AddProperties.Index = CurrentActionInstance.Layout.Fields.Count;
                break;
        }
    }

    private void SetIndexByReference()
    {
        var referenceIndex = ReferenceComboBox.SelectedIndex;

        // No reference chosen (-1, as set by ResetReferenceComboBox) or no string position
        // selected leaves the index unchanged.
        if (referenceIndex == -1 || PositionComboBox.SelectedItem is not string selectedPositionDescription)
        {
            return;
        }

        // The position is matched by its description text. A reference at combo position 2 gives
        // Index 3 for Move After and 2 for Move Before; any other mode keeps the current Index.
        AddProperties.Index =
            selectedPositionDescription == EnumProcessor.GetDescription(AddColumnPositions.MoveAfter) ? referenceIndex + 1
            : selectedPositionDescription == EnumProcessor.GetDescription(AddColumnPositions.MoveBefore) ? referenceIndex
            : AddProperties.Index;
    }

    private void ShowControl(AddColumnPositions selectedPosition)
    {
        // The panel's content decides which sub-controls ValidateReference treats as active.
        PositionControlPanel.Children.Clear();

        switch (selectedPosition)
        {
            case AddColumnPositions.Start:
            case AddColumnPositions.End:
                PositionControlPanel.Visibility = System.Windows.Visibility.Collapsed;
                break;
            case AddColumnPositions.Index:
                PositionControlPanel.Children.Add(IndexLabel);
                PositionControlPanel.Children.Add(IndexNumericUpDown);
                PositionControlPanel.Visibility = System.Windows.Visibility.Visible;
                break;
            case AddColumnPositions.MoveBefore or AddColumnPositions.MoveAfter:
                PositionControlPanel.Children.Add(ReferenceColumnLabel);
                PositionControlPanel.Children.Add(ReferenceComboBox);
                PositionControlPanel.Children.Add(ReferenceErrorProvider);
                PositionControlPanel.Visibility = System.Windows.Visibility.Visible;
                break;
        }
    }

    public void EndEditExpressionBox()
    {
        // Moving focus to the group box takes it away from the expression box.
        AddColumnGroupBox.Focus();
    }

    private void AssignNameIfHeaderEmpty()
    {
        var headerText = HeaderTextBox.Text;

        // The header counts as empty when null, whitespace or the literal text "ColumnName"; it
        // then takes the column name in both the box and the model.
        if (!string.IsNullOrEmpty(headerText)
            && !string.IsNullOrWhiteSpace(headerText)
            && headerText != "ColumnName")
        {
            return;
        }

        HeaderTextBox.Text = NameTextBox.Text;
        AddProperties.HeaderText = NameTextBox.Text;
    }

    private void UpdatePositionSubControls()
    {
        UpdateIndexNumericUpDown();
        FillReferenceComboBox();
    }

    private void FillReferenceComboBox()
    {
        ReferenceComboBox.Items.Clear();
        // Lists the names of ColumnMeta's IMetaElement entries in order; a name's combo position
        // becomes the reference index in SetIndexByReference.
        ColumnMeta.Elements.OfType<IMetaElement>()
            .Select(element => element.Name).ToList()
            .ForEach(column => ReferenceComboBox.Items.Add(column));
    }

    private void UpdateIndexNumericUpDown()
    {
        // Allows positions 1 to field count + 1, the last one meaning after the last existing
        // field.
        IndexNumericUpDown.Maximum = CurrentActionInstance.Layout.Fields.Count + 1;
        IndexNumericUpDown.Minimum = 1;
    }

    private void UpdatePositionBox()
    {
        PositionComboBox.CurrentEnumValue = AddColumnPositions.Index;
    }

    private void ResetReferenceComboBox()
    {
        ReferenceComboBox.SelectedIndex = -1;
        DataPrepValidations.ClearError(ReferenceErrorProvider);
    }

    private void UpdateNumericUpDownText()
    {
        // The flag keeps the value-changed handler from reading the box back and decrementing
        // Index a second time.
        _ModifiedByRefresh = true;
        int columnIndex = AddProperties.Index;
        IndexNumericUpDown.Value = columnIndex;
        _ModifiedByRefresh = false;
    }

    private void CheckIndexBounds()
    {
        // Clamps into 1 to field count + 1; in RefreshView this runs while the index is one-based.
        if (AddProperties.Index < IndexNumericUpDown.Minimum)
        {
            AddProperties.Index = Convert.ToInt32(IndexNumericUpDown.Minimum);
        }
        else if (AddProperties.Index > CurrentActionInstance.Layout.Fields.Count + 1)
        {
            AddProperties.Index = CurrentActionInstance.Layout.Fields.Count + 1;
        }
    }

    private void IncrementIndex()
    {
        // Stops at field count + 1, the largest one-based position.
        if (AddProperties.Index >= CurrentActionInstance.Layout.Fields.Count + 1)
        {
            return;
        }

        AddProperties.Index++;
    }

    private void DecrementIndex()
    {
        // Never goes below zero.
        if (AddProperties.Index <= 0)
        {
            return;
        }

        AddProperties.Index--;
    }

    private void UpdateProperties()
    {
        NameTextBox.Text = AddProperties.ColumnName ?? string.Empty;
        DataTypeEnumComboBox.CurrentEnumValue = AddProperties.ColumnDataType;
        HeaderTextBox.Text = AddProperties.HeaderText;
        // A fresh interpreter is built from Action and DesignerContext on each call, before the
        // text is set.
        ValueExpressionBox.Interpreter = Action.CreateInterpreter(DesignerContext);
        ValueExpressionBox.Text = AddProperties.ExpressionText;

        // An expression of just two single quotes shows as an empty box; the model keeps the
        // stored text.
        if (AddProperties.ExpressionText == "''")
        {
            ClearExpressionBox();
        }
    }

    private void ClearExpressionBox()
    {
        ValueExpressionBox.Text = string.Empty;
    }

    public bool ValidateName()
    {
        // Uniqueness is checked only when the name passes the format check, and both checks report
        // to NameErrorProvider.
        var isNameValid = DataPrepValidations.ValidateDatasetName(NameTextBox.Text, NameErrorProvider, false);

        var isNameUnique = isNameValid &&
                           DataPrepValidations.IsColumnNameUniqueAgainstColumnMeta(NameTextBox.Text, ColumnMeta, NameErrorProvider);

        return isNameUnique;
    }

    public bool ValidateHeader()
    {
        return DataPrepValidations.ValidateDatasetName(HeaderTextBox.Text, HeaderErrorProvider, false);
    }

    private bool ValidateReference()
    {
        // The reference combo is in the panel only in the Move Before and Move After modes, so
        // other modes pass.
        var containsReference = PositionControlPanel.Children.Contains(ReferenceComboBox);

        if (!containsReference)
        {
            return true;
        }

        var validationMessage = Localizable.Messages.ErrorColumnNameRequired.Text;

        return DataPrepValidations.ValidateComboBoxSelection(ReferenceComboBox, ReferenceErrorProvider,
            validationMessage);
    }

    private bool ValidateValueExpressionBox()
    {
        return DataPrepValidations.ValidateExpressionBox(ValueExpressionBox,
            ValueExpressionErrorProvider, true);
    }

    public bool ValidateAllRequiredFields()
    {
        // The header is filled from the name and focus leaves the expression box before any check.
        AssignNameIfHeaderEmpty();
        EndEditExpressionBox();

        // Every check runs before the results are combined, so each error provider is updated even
        // when an earlier field fails.
        var isNameValid = ValidateName();
        var isHeaderValid = ValidateHeader();
        var isReferenceValid = ValidateReference();
        var isExpressionValid = ValidateValueExpressionBox();

        if (isNameValid && isHeaderValid && isExpressionValid && isReferenceValid)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The descriptions on the move values are the strings SetIndexByReference compares against the
    /// selected position.
    /// </summary>
    private enum AddColumnPositions
    {
        Index = 0,
        Start = 1,
        End = 2,
        [EnumDescription("Move Before")]
        MoveBefore = 3,
        [EnumDescription("Move After")]
        MoveAfter = 4
    }
}
