/*
 * Static checks for names, paths, expressions, selections and data-type changes in the data-prep
 * dialogs, each returning true when the input is acceptable. Most take a DataPrepErrorProvider and
 * usually either set its tooltip error text on failure or clear it on success, so the provider
 * shows the outcome of the last check run against it. A few overloads take no provider and only
 * return the result. All the name checks share one pattern test: no leading digit and only ASCII
 * letters, digits and underscores.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl;

public static class DataPrepValidations
{
    public static bool IsDatasetNameUnique(string datasetName, AtlDatasetInfoList namedDatasets,
        DataPrepErrorProvider errorProvider)
    {
        // A missing list or empty name counts as unique and also clears any earlier error.
        if (namedDatasets == null || string.IsNullOrEmpty(datasetName))
        {
            errorProvider.ClearError();
            return true;
        }

        if (namedDatasets.Contains(datasetName))
        {
            errorProvider.SetToolTipErrorText(string.Format(Messages.ErrorDatasetNameExists.Text, datasetName));
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool IsDatasetNameUnique(string datasetName, LayoutFieldList layoutFieldList,
        DataPrepErrorProvider errorProvider)
    {
        // Same contract as the AtlDatasetInfoList overload, against the layout field list.
        if (layoutFieldList == null || string.IsNullOrEmpty(datasetName))
        {
            errorProvider.ClearError();
            return true;
        }

        if (layoutFieldList.Contains(datasetName))
        {
            errorProvider.SetToolTipErrorText(string.Format(Messages.ErrorDatasetNameExists.Text, datasetName));
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool IsVariableNameUnique(string variable, AtlMetaObject Variables,
        DataPrepErrorProvider errorProvider)
    {
        // Unlike the dataset overloads, a null Variables returns true without clearing the
        // provider, and a null or empty variable name is still looked up.
        if (Variables == null)
        {
            return true;
        }

        // Only elements that are IMetaElement contribute names; List.Contains then compares them
        // case-sensitively.
        var variables = Variables.Elements
            .OfType<IMetaElement>()
            .Select(element => element.Name)
            .ToList();

        if (variables.Contains(variable))
        {
            // The dataset-exists message is reused for a variable name clash.
            errorProvider.SetToolTipErrorText(string.Format(Messages.ErrorDatasetNameExists.Text, variable));
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool IsColumnNameUniqueAgainstColumnMeta(string columnName, IMetaObject columnMeta,
        DataPrepErrorProvider errorProvider)
    {
        // Null provider is tolerated below through ?., so this check can be used purely for its
        // return value.
        if (columnMeta == null || columnName == null)
        {
            return true;
        }

        var columns = columnMeta.Elements
            .OfType<IMetaElement>()
            .Select(element => element.Name)
            .ToList();

        if (columns.Contains(columnName))
        {
            errorProvider?.SetToolTipErrorText(string.Format(Messages.ErrorDatasetNameExists.Text, columnName));
            return false;
        }

        errorProvider?.ClearError();
        return true;
    }

    public static bool ValidateDatasetName(string datasetName, DataPrepErrorProvider errorProvider,
        bool isVariable = false)
    {
        if (string.IsNullOrWhiteSpace(datasetName))
        {
            errorProvider.SetToolTipErrorText(isVariable
                ? Messages.ErrorVariableName.Text
                : Messages.ErrorDatasetName.Text);

            return false;
        }

        // "Sales_2" passes; "2Sales" fails the leading-digit test; "my set" and "naïve" fail the
        // character test.
        if (Regex.IsMatch(datasetName, "^\\d") || !Regex.IsMatch(datasetName, "^[a-zA-Z0-9_]*$"))
        {
            errorProvider.SetToolTipErrorText(isVariable
                ? Messages.ErrorVariableName.Text
                : Messages.ErrorDatasetName.Text);

            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool ValidateDatasetName(string datasetName)
    {
        // The literal text "null" is rejected in any casing, compared with the current culture.
        if (string.IsNullOrWhiteSpace(datasetName) ||
            datasetName.Equals("null", StringComparison.CurrentCultureIgnoreCase))
        {
            return false;
        }

        if (Regex.IsMatch(datasetName, "^\\d") || !Regex.IsMatch(datasetName, "^[a-zA-Z0-9_]*$"))
        {
            return false;
        }

        return true;
    }

    public static bool ValidateNotEmptyDatasetName(string datasetName)
    {
        // Trace: null returns true here; "" passes both pattern tests and returns true; " " fails
        // the character test and returns false.
        if (datasetName == null)
        {
            return true;
        }
        
        if (datasetName.Equals("null", StringComparison.CurrentCultureIgnoreCase))
        {
            return false;
        }

        if (Regex.IsMatch(datasetName, "^\\d") || !Regex.IsMatch(datasetName, "^[a-zA-Z0-9_]*$"))
        {
            return false;
        }

        return true;
    }

    public static bool ValidateEmptyField(string text, DataPrepErrorProvider errorProvider, string errorMsg)
    {
        if (string.IsNullOrEmpty(text))
        {
            // ?? replaces only null, so an empty errorMsg is shown as empty text.
            var error = errorMsg ?? Messages.ErrorTextRequired.Text;

            errorProvider?.SetToolTipErrorText(error);
            return false;
        }

        errorProvider?.ClearError();
        return true;
    }

    public static bool ValidateFilePath(string filePath, DataPrepErrorProvider errorProvider,
        IFileContext context = null)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorBrowsePath.Text);
            return false;
        }

        // Outside a data-prep document window the path is rejected without any error text being
        // set.
        var dp = IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

        if (dp == null)
        {
            return false;
        }

        // File existence is checked only when the current command is an AtlRead; the extension
        // check below applies to every command.
        if (dp.AuxAtlCommandEditorController?.Current?.Command is AtlRead)
        {
            if (!FilePath.FileExists(filePath, context))
            {
                errorProvider.SetToolTipErrorText(Messages.ErrorFilePath.Text);
                return false;
            }
        }

        if (string.IsNullOrEmpty(FilePath.GetExtension(filePath)))
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorFilePath.Text);
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool ValidateSelectedVariable(SelmerelComboBoxWPF variablesComboBox, string currentVariableValue,
        DataPrepErrorProvider errorProvider, IFileContext context = null)
    {
        // SelectedIndex -1 means nothing is selected, which fails before the file is looked up.
        if (variablesComboBox.SelectedIndex == -1)
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorVariablePath.Text);
            return false;
        }

        if (!FilePath.FileExists(currentVariableValue, context))
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorFilePath.Text);
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool ValidateExpressionBox(DataPrepExpressionBoxWPF expressionBox,
        DataPrepErrorProvider errorProvider, bool isEmptyAllowed = false)
    {
        // A null box counts as valid and leaves the provider untouched.
        if (expressionBox == null)
        {
            return true;
        }

        if (string.IsNullOrWhiteSpace(expressionBox.Text))
        {
            if (isEmptyAllowed)
            {
                errorProvider.ClearError();
                return true;
            }

            errorProvider.SetToolTipErrorText(Messages.ErrorExpressionEmpty.Text);
            return false;
        }

        // Syntax is checked first; the editor's own ErrorInfo is checked separately afterwards,
        // and either one fails with the same message.
        if (!expressionBox.IsExpressionSyntaxValid())
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorExpressionInvalid.Text);
            return false;
        }

        if (expressionBox?.ruleEditorText.ErrorInfo != null)
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorExpressionInvalid.Text);
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool ValidateComboBoxSelection(SelmerelComboBoxWPF comboBox, DataPrepErrorProvider errorProvider,
        string error = "")
    {
        if (comboBox.SelectedIndex == -1)
        {
            // Only an empty string selects the default message; a null error is passed through as
            // given.
            var errorMsg = error == string.Empty ? Messages.ErrorComboBoxSelection.Text : error;
            errorProvider.SetToolTipErrorText(errorMsg);
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool ValidateNoMatch(string a, string b, DataPrepErrorProvider errorProvider, string error)
    {
        // Uses string value equality, so two nulls also count as a match and fail.
        if (a == b)
        {
            errorProvider.SetToolTipErrorText(error);
            return false;
        }

        errorProvider.ClearError();
        return true;
    }

    public static bool ValidateDataTypeChange(string dataType, string newDataType, DataPrepErrorProvider errorProvider)
    {
        bool showError()
        {
            errorProvider.SetToolTipErrorText(string.Format(Messages.ErrorDataTypeIncompatible.Text, dataType,
                newDataType));

            return false;
        }

        bool removeError()
        {
            errorProvider.ClearError();
            return true;
        }

        // With no original type every new type is accepted.
        if (string.IsNullOrEmpty(dataType))
        {
            return removeError();
        }

        // Worked cases: Date to Integer fails, Integer to Date fails, String to Date passes, Date
        // to String passes; type names are compared case-sensitively.
        switch (dataType)
        {
            case "Date":

                if (newDataType != "String" && newDataType != "Date")
                {
                    return showError();
                }

                return removeError();

            case "String":
                return removeError();

            default:

                if (newDataType == "Date")
                {
                    return showError();
                }

                return removeError();
        }
    }

    public static void SetError(DataPrepErrorProvider errorProvider, string errorMsg)
    {
        errorProvider.SetToolTipErrorText(errorMsg);
    }

    public static void ClearError(DataPrepErrorProvider errorProvider)
    {
        errorProvider.ClearError();
    }

    public static bool ValidateColumnName(string columnName, DataPrepErrorProvider errorProvider)
    {
        if (string.IsNullOrWhiteSpace(columnName))
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorColumnNameInvalid.Text);

            return false;
        }

        // Same pattern rules as dataset names, reported with the column-name message.
        if (Regex.IsMatch(columnName, "^\\d") || !Regex.IsMatch(columnName, "^[a-zA-Z0-9_]*$"))
        {
            errorProvider.SetToolTipErrorText(Messages.ErrorColumnNameInvalid.Text);

            return false;
        }

        errorProvider.ClearError();
        return true;
    }
}
