/*
 * Edits a concatenate-columns command through a ConcatenateColumnsProperties object held by
 * ConcatenateColumnSettingsControlWPF, rather than through ItemData. BuildControl keeps only those
 * command columns that still exist in the incoming metadata and replaces an empty delimiter with a
 * marker value. CurrentCommandInstance turns the marker back into an empty delimiter, matches the
 * delimiter against the combo box items, escapes it and builds a new AtlConcatenateColumns. The
 * properties object is the state shared between loading and building, and when it is null the
 * result is AtlNullCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepConcatenateColumnsCommandControl : DataPrepBaseControlWPF
{
    public override AtlCommand CurrentCommandInstance
    {
        get { return BuildCurrentCommandInstance(); }
    }

    protected override Type EditorControlType
    {
        get { return typeof(ConcatenateColumnSettingsControlWPF); }
    }

    private ConcatenateColumnSettingsControlWPF ConcatenateColumnsSettingsControl
    {
        get { return (ConcatenateColumnSettingsControlWPF)editorControl; }
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlConcatenateColumns concatenateColumnsCommand)
            return;

        var currentInstanceContainer = BuildConcatenateColumnsItemDataContainer(commandInfo, concatenateColumnsCommand);

        SetSettingsControlConfiguration(currentInstanceContainer);
    }

    private AtlCommand BuildCurrentCommandInstance()
    {
        if (ConcatenateColumnsSettingsControl.ConcatenateColumnsProperties == null)
        {
            return new AtlNullCommand();
        }

        var atlConcatenateColumnsCommand = BuildConcatenateColumnsCommand();

        return atlConcatenateColumnsCommand;
    }

    private ConcatenateColumnsProperties BuildConcatenateColumnsItemDataContainer(
                AtlCommandInfo commandInfo,
                AtlConcatenateColumns concatenateColumnsCommand)
    {
        var fieldNames = commandInfo.Meta.Elements
                                    .Cast<IMetaElement>()
                                    .Select(metaElement => metaElement.Name)
                                    .ToList();

        var chosenFieldNames = new AtlSelectedColumns();

        var columns = concatenateColumnsCommand.Columns;

        // Columns whose names are not fields of the current metadata are left out of the chosen
        // list, while PreviousFieldNames keeps the command's full list. For example, columns A, B
        // and X against fields A and B give chosen columns A and B.
        foreach (var column in concatenateColumnsCommand.Columns.Nodes.Where(node => fieldNames.Contains(node.Name.Token)))
        {
            chosenFieldNames.Nodes.Add(column);
        }

        var mappedDelimiter = MapAtlToDelimiterCases(concatenateColumnsCommand);

        return new ConcatenateColumnsProperties
        {
            Meta = commandInfo.Meta,
            DestinationColumn = concatenateColumnsCommand.DestinationColumn,
            Delimiter = mappedDelimiter,
            FieldNames = chosenFieldNames,
            PreviousFieldNames = columns
        };
    }

    private AeConstant MapAtlToDelimiterCases(AtlConcatenateColumns concatenateColumnsCommand)
    {
        var value = concatenateColumnsCommand.Delimiter;

        // The cast expects the delimiter constant to hold a string, and an empty or null string is
        // replaced by the marker constant.
        if (!string.IsNullOrEmpty((string)value.Value))
        {
            return value;
        }

        // MapDelimiterCasesToAtl recognises this marker and turns it back into an empty delimiter.
        return new AeConstant("\uFFFF\uFFFF", DataType.Integer, false);
    }

    private AtlConcatenateColumns BuildConcatenateColumnsCommand()
    {
        var settings = ConcatenateColumnsSettingsControl.ConcatenateColumnsProperties;

        if (settings == null)
        {
            return BuildDefaultAtlConcatColumnsCommand();
        }

        var concatenateFieldNames = settings.FieldNames.Nodes;
        var delimiter = (string)settings.Delimiter.Value;

        var formattedLiteralSelectedString = new AeConstant(delimiter, delimiter, false);
        var delimiterMappedToAtl = MapDelimiterCasesToAtl(formattedLiteralSelectedString);

        // Mapping runs before escaping, so the marker becomes an empty string first, and escaping
        // leaves that empty string unchanged.
        var unescapedDelimiterMappedToAtl = UnescapeDelimiter(delimiterMappedToAtl);

        var destinationColumn = settings.DestinationColumn;

        // An empty destination name is replaced by a new column with an empty identifier instead
        // of reusing the edited column.
        destinationColumn = string.IsNullOrEmpty(destinationColumn.Name.Token)
                                ? new AtlColumn(new AeIdentifier(string.Empty))
                                : destinationColumn;

        return new AtlConcatenateColumns(concatenateFieldNames, unescapedDelimiterMappedToAtl, destinationColumn);
    }

    /// <summary>
    /// Regex.Escape backslash-escapes regex metacharacters and control characters, and doubled
    /// backslashes are then collapsed. A tab becomes backslash-t and a period becomes
    /// backslash-period. A single backslash, which Escape doubles, ends up as one backslash again.
    /// </summary>
    private AeConstant UnescapeDelimiter(AeConstant mappedDelimiter)
    {
        var escapedDelimiter = Regex.Escape((string)mappedDelimiter.Value).Replace("\\\\", "\\");

        return new AeConstant(escapedDelimiter, escapedDelimiter, false);
    }

    /// <summary>
    /// The selected text is looked up by value among the delimiter combo box items, and the first
    /// equal item is used. Text that matches no item is used as typed.
    /// </summary>
    private AeConstant MapDelimiterCasesToAtl(AeConstant literallyFormattedDelimiter)
    {
        var literalSelectedString = (string)literallyFormattedDelimiter.Value;

        // The marker set by MapAtlToDelimiterCases stands for no delimiter, so an empty constant
        // is returned.
        if (literalSelectedString.Equals("\uFFFF\uFFFF"))
        {
            return new AeConstant("", "", false);
        }

        var delimiterCollection = ConcatenateColumnsSettingsControl
                                 .DelimiterComboBoxControl.Items;

        var delimiterConstant = new AeConstant("", "", false);

        var matchFound = false;

        foreach (ComboControlItem controlItem in delimiterCollection)
        {
            var item = controlItem.Value;

            if (item != literalSelectedString)
            {
                continue;
            }

            delimiterConstant = new AeConstant(item, item, false);
            matchFound = true;

            break;
        }

        if (!matchFound)
        {
            delimiterConstant = new AeConstant(literalSelectedString, literalSelectedString, false);
        }

        return delimiterConstant;
    }

    private static AtlConcatenateColumns BuildDefaultAtlConcatColumnsCommand()
    {
        return new AtlConcatenateColumns(new List<AtlColumn>(), new AeConstant(string.Empty, DataType.Integer, false), new AtlColumn((AeIdentifier)null));
    }

    private void SetSettingsControlConfiguration(ConcatenateColumnsProperties currentInstanceContainer)
    {
        ConcatenateColumnsSettingsControl.ConcatenateColumnsProperties = currentInstanceContainer;
    }

    public void SetLayout(int width)
    {
        Width = width;
    }

    public override bool isPanelValid()
    {
        // The panel is valid exactly when the settings control's required-field check passes.
        return ConcatenateColumnsSettingsControl.ValidateAllRequiredFields();
    }

    public override void OnCancelChanges()
    {
        // Cancelling clears the settings control's validation errors.
        ConcatenateColumnsSettingsControl.ClearValidationErrors();
    }
}
