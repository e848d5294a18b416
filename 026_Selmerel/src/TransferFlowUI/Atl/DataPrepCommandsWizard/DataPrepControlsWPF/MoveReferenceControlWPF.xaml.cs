/*
 * A combo box that lists the name tokens of every column in a MovePropertiesBase and records the
 * user's pick as its SelectedReferenceColumn. BuildInfo must run before any selection change,
 * because the selection handler reads the stored properties. Each pick is validated at once, and
 * callers can also validate against the name of the column being moved.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove;
using Selmerel.WindowsControls;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public partial class MoveReferenceControlWPF
{
    private MovePropertiesBase _movePropertiesBase;

    public MoveReferenceControlWPF()
    {
        InitializeComponent();
        referencedComboBox.SelectionChanged += ReferencedComboBoxOnSelectedValueChanged;
    }

    public void BuildInfo(MovePropertiesBase movePropertiesBase)
    {
        _movePropertiesBase = movePropertiesBase;
        BuildControl();
    }

    /// <summary>
    /// Items are appended, not replaced, so calling this again adds a second copy of every name.
    /// </summary>
    public void BuildControl()
    {
        foreach (var column in GetColumnsName(_movePropertiesBase.FieldsList))
        {
            referencedComboBox.Items.Add(column);
        }

        // Falls back to an empty string when no reference column is set.
        referencedComboBox.SelectedItem = _movePropertiesBase.SelectedReferenceColumn?.Name.Token ?? string.Empty;
    }

    private void ReferencedComboBoxOnSelectedValueChanged(object sender, System.EventArgs e)
    {
        // If several columns share the token, the last one wins. If none match, the earlier
        // reference column is kept.
        foreach (var columnToMove in _movePropertiesBase.FieldsList
                     .Where(column => column.Name.Token == (string)referencedComboBox.SelectedItem))
        {
            _movePropertiesBase.SelectedReferenceColumn = columnToMove;
        }

        ValidateReferenceComboBox();
    }

    private static object[] GetColumnsName(IEnumerable<AtlColumn> columns) =>
        columns.Select(column => column.Name.Token)
            .ToArray();

    /// <summary>
    /// When columnName is given, the selected reference must differ from it. For example, moving
    /// "Price" relative to "Price" fails with the similar-name message and returns false before the
    /// required-selection check runs.
    /// </summary>
    public bool ValidateReferenceComboBox(string columnName = "")
    {
        string referenceColumn;

        if (!string.IsNullOrEmpty(columnName))
        {
            referenceColumn = (string)referencedComboBox.SelectedItem;
            var errorMessage = Localizable.Messages.ErrorSimilarReferenceColumnName.Text;

            if (!DataPrepValidations.ValidateNoMatch(columnName, referenceColumn, ReferenceErrorProvider,
                    errorMessage))
            {
                return false;
            }
        }

        // The variable is reused here to hold the message shown when nothing is selected.
        referenceColumn = Localizable.Messages.ErrorColumnNameRequired.Text;

        return DataPrepValidations.ValidateComboBoxSelection(referencedComboBox, ReferenceErrorProvider,
            referenceColumn);
    }
}
