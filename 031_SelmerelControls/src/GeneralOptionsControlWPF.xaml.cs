/*
 * Binds a panel of general option check boxes, a decimal-places spinner, an entity name box and a
 * comments box to whichever option interfaces the current Action implements. RefreshView copies
 * values from the Action into the controls while _ModifiedByRefresh is true, and enables, disables
 * or hides each control by interface and by document type. The change handlers do the reverse,
 * writing each edited value back to the Action. They return early while that flag is set, so a
 * refresh never writes its own values back. Check box and spinner handlers are attached on Loaded
 * and detached on Unloaded.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for GeneralOptionsControlWPF.xaml
/// </summary>
public partial class GeneralOptionsControlWPF : BaseDataFlowItemEditorControlWPF
{
    public GeneralOptionsControlWPF()
    {
        InitializeComponent();

        // Handlers are attached per load rather than in the constructor, and removed again on
        // Unloaded, so loading the control a second time does not attach them twice.
        Loaded += GeneralOptionsControlWPF_Loaded;
        Unloaded += GeneralOptionsControlWPF_Unloaded;
    }

    private void GeneralOptionsControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        SubscribeEvents();
    }

    private void GeneralOptionsControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        UnSubscribeEvents();
    }

    private void SubscribeEvents()
    {
        // Checked and Unchecked share one handler, which reads IsChecked to learn the new state.
        checkBoxClearErrors.Checked += checkBoxClearErrors_CheckedChanged;
        checkBoxClearErrors.Unchecked += checkBoxClearErrors_CheckedChanged;
        checkBoxDoNotOverwriteDefaultValuesWithNulls.Checked += checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged;
        checkBoxDoNotOverwriteDefaultValuesWithNulls.Unchecked += checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged;
        checkBoxDoNotProcess.Checked += checkBoxDoNotProcess_CheckedChanged;
        checkBoxDoNotProcess.Unchecked += checkBoxDoNotProcess_CheckedChanged;
        checkBoxEnableSortOptimization.Checked += CheckBoxEnableSortOptimization_CheckedChanged;
        checkBoxEnableSortOptimization.Unchecked += CheckBoxEnableSortOptimization_CheckedChanged;
        checkBoxIteratorContinueOnError.Checked += checkBoxIteratorContinueOnError_CheckedChanged;
        checkBoxIteratorContinueOnError.Unchecked += checkBoxIteratorContinueOnError_CheckedChanged;
        numericUpDownDecimalPlaces.ValueChanged += NumericUpDownDecimalPlaces_ValueChanged;
    }

    private void UnSubscribeEvents()
    {
        checkBoxClearErrors.Checked -= checkBoxClearErrors_CheckedChanged;
        checkBoxClearErrors.Unchecked -= checkBoxClearErrors_CheckedChanged;
        checkBoxDoNotOverwriteDefaultValuesWithNulls.Checked -= checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged;
        checkBoxDoNotOverwriteDefaultValuesWithNulls.Unchecked -= checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged;
        checkBoxDoNotProcess.Checked -= checkBoxDoNotProcess_CheckedChanged;
        checkBoxDoNotProcess.Unchecked -= checkBoxDoNotProcess_CheckedChanged;
        checkBoxEnableSortOptimization.Checked -= CheckBoxEnableSortOptimization_CheckedChanged;
        checkBoxEnableSortOptimization.Unchecked -= CheckBoxEnableSortOptimization_CheckedChanged;
        checkBoxIteratorContinueOnError.Checked -= checkBoxIteratorContinueOnError_CheckedChanged;
        checkBoxIteratorContinueOnError.Unchecked -= checkBoxIteratorContinueOnError_CheckedChanged;
        numericUpDownDecimalPlaces.ValueChanged -= NumericUpDownDecimalPlaces_ValueChanged;
    }

    /// <summary>
    /// Each option group follows one pattern: if the Action implements the matching interface, the
    /// control is enabled or shown and loaded from the Action; otherwise it is disabled or
    /// collapsed.
    /// </summary>
    protected override void RefreshView()
    {
        base.RefreshView();

        // Setting IsChecked, Value and Text below can raise the change events, and this flag makes
        // those handlers return without writing back to the Action.
        _ModifiedByRefresh = true;
        if (Action is ISupportRecordErrorOptions supportsClearImportedRecordsErrors)
        {
            checkBoxClearErrors.IsEnabled = true;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.IsEnabled = true;
            checkBoxClearErrors.IsChecked = supportsClearImportedRecordsErrors.ClearIncomingRecordErrors;
            // The options panel is made visible here and again for workflow iterators, but this
            // method never collapses it.
            flowLayoutPanel1.Visibility = Visibility.Visible;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.IsChecked = supportsClearImportedRecordsErrors.DoNotOverwriteDefaultsWithNullValues;
        }
        else
        {
            // The chained assignment disables both record-error boxes and leaves their checked
            // state as it was.
            checkBoxClearErrors.IsEnabled = checkBoxDoNotOverwriteDefaultValuesWithNulls.IsEnabled = false;
        }

        if (Action is ISupportDoNotProcessRecordsWithErrors supportsStopProcessingImportedErrors)
        {
            checkBoxDoNotProcess.IsEnabled = true;
            checkBoxDoNotProcess.IsChecked = supportsStopProcessingImportedErrors.DoNotProcessRecordsWithErrors;
        }
        else
        {
            checkBoxDoNotProcess.IsEnabled = false;
        }

        if (Action is ISupportsIteratorOptions iteratorOptions)
        {
            // The continue-on-error box is offered only in workflow documents; elsewhere it stays
            // collapsed even if the Action supports iterator options.
            if (DesignerContext?.Document is WorkflowDocumentBase)
            {
                flowLayoutPanel1.Visibility = Visibility.Visible;
                // Visibility depends on the designer context's action being a loop, while the
                // checked value comes from this control's Action.
                checkBoxIteratorContinueOnError.Visibility = DesignerContext.Action.IsLoop ? Visibility.Visible : Visibility.Collapsed;
                checkBoxIteratorContinueOnError.IsChecked = iteratorOptions.ContinueIterationOnError;
            }
            else
            {
                checkBoxIteratorContinueOnError.Visibility = Visibility.Collapsed;
            }
        }
        else
        {
            checkBoxIteratorContinueOnError.Visibility = Visibility.Collapsed;
        }

        if (Action is ICanControlSortOptimization optimization)
        {
            checkBoxEnableSortOptimization.IsEnabled = true;
            checkBoxEnableSortOptimization.IsChecked = optimization.EnableSortOptimization;
        }
        else
        {
            checkBoxEnableSortOptimization.IsEnabled = false;
        }

        // Both conditions must hold, so an Action that implements ICanRoundOffDecimals but has
        // CanRoundOffDecimals false still hides the group.
        if (Action is ICanRoundOffDecimals roundOffDecimalsAction && roundOffDecimalsAction.CanRoundOffDecimals)
        {
            groupBoxStats.Visibility = Visibility.Visible;
            numericUpDownDecimalPlaces.Value = roundOffDecimalsAction.DecimalPlaces;
            // The spinner accepts values up to 16, but the change handlers cap the stored value at
            // 15.
            numericUpDownDecimalPlaces.Maximum = 16;
        }
        else
        {
            groupBoxStats.Visibility = Visibility.Collapsed;
        }

        // Entity name editing is shown only for data-model documents, which matches the guard in
        // txtEntityName_TextChanged.
        if (DesignerContext?.Document is DataModelDocumentBase)
        {
            panelEntity.Visibility = Visibility.Visible;
            txtEntityName.Text = Action.EntityName;
        }
        else
        {
            panelEntity.Visibility = Visibility.Collapsed;
        }

        // In this branch the clear-errors, overwrite, auto-log and sort-optimization boxes all end
        // up disabled. The assignment inside the tuple sets the first two to false, and Item2
        // carries that false on to the others. The do-not-process box is left as it is.
        if (Action is IDisableGeneralOptions)
        {
            var allCheckBoxes = (false,
                    checkBoxClearErrors.IsEnabled = checkBoxDoNotOverwriteDefaultValuesWithNulls.IsEnabled = false).Item2;
            checkBoxAutoLog.IsEnabled = allCheckBoxes;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.IsEnabled = checkBoxEnableSortOptimization.IsEnabled = allCheckBoxes;
        }

        // The listener panel is collapsed on every refresh, whatever the Action.
        panelListenerId.Visibility = Visibility.Collapsed;
        textBoxComments.Text = Action.Comment;

        // The auto-log box is likewise collapsed on every refresh, so its handler only acts if it
        // is shown some other way.
        checkBoxAutoLog.Visibility = Visibility.Collapsed;
        // The flag is cleared last, so that only edits made after the refresh reach the Action.
        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Applies the same 15-place cap as the value handler, but only corrects the spinner and its
    /// tooltip; it does not store DecimalPlaces.
    /// </summary>
    private void NumericUpDownDecimalPlaces_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ICanRoundOffDecimals) return;

        if(numericUpDownDecimalPlaces.Value > 15)
        {
            numericUpDownDecimalPlaces.ToolTip = Localizable.Messages.DecimalPlacesRoundOffLimit.Text;
            numericUpDownDecimalPlaces.Value = 15;
        }
    }

    private void NumericUpDownDecimalPlaces_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ICanRoundOffDecimals) return;

        // Example: a user enters 16, so the value is reset to 15, the tooltip explains the limit,
        // and DecimalPlaces is stored as 15. Values of 15 or less are stored unchanged.
        if (numericUpDownDecimalPlaces.Value > 15)
        {
            numericUpDownDecimalPlaces.ToolTip = Localizable.Messages.DecimalPlacesRoundOffLimit.Text;
            numericUpDownDecimalPlaces.Value = 15;
        }

        (Action as ICanRoundOffDecimals).DecimalPlaces = (int)numericUpDownDecimalPlaces.Value;
    }

    /// <summary>
    /// Each check box handler follows one pattern: it ignores refresh-driven events and Actions
    /// that lack the interface, then copies IsChecked.Value into the matching property.
    /// </summary>
    private void CheckBoxEnableSortOptimization_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ICanControlSortOptimization) return;

        (Action as ICanControlSortOptimization).EnableSortOptimization = checkBoxEnableSortOptimization.IsChecked.Value;
    }

    private void checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ISupportRecordErrorOptions) return;

        (Action as ISupportRecordErrorOptions).DoNotOverwriteDefaultsWithNullValues = checkBoxDoNotOverwriteDefaultValuesWithNulls.IsChecked.Value;
    }

    private void checkBoxAutoLog_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ISupportsAutoLog) return;

        (Action as ISupportsAutoLog).AutoLog = checkBoxAutoLog.IsChecked.Value;
    }

    private void checkBoxClearErrors_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ISupportRecordErrorOptions) return;

        (Action as ISupportRecordErrorOptions).ClearIncomingRecordErrors = checkBoxClearErrors.IsChecked.Value;
    }

    private void checkBoxDoNotProcess_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || Action is not ISupportDoNotProcessRecordsWithErrors) return;

        (Action as ISupportDoNotProcessRecordsWithErrors).DoNotProcessRecordsWithErrors =
            checkBoxDoNotProcess.IsChecked.Value;
    }

    private void checkBoxIteratorContinueOnError_CheckedChanged(object sender, EventArgs e)
    {
        // Unlike the other handlers, this one guards on the designer context's action being a loop
        // rather than on the interface, which is the same test RefreshView uses for the box's
        // visibility.
        if (_ModifiedByRefresh || !DesignerContext.Action.IsLoop) return;

        (Action as ISupportsIteratorOptions).ContinueIterationOnError = checkBoxIteratorContinueOnError.IsChecked.Value;
    }

    private void textBoxComments_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // No interface check is made here; the comment is read and written on any Action.
        Action.Comment = textBoxComments.Text;
    }

    /// <summary>
    /// The base implementation runs first, then each labelled control gets its caption from the
    /// localized resources.
    /// </summary>
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        checkBoxIteratorContinueOnError.Content = Localizable.Controls.GeneralOptionsControl_checkBoxIteratorContinueOnError_Text;
        groupBoxComments.Header = Localizable.Controls.GeneralOptionsControl_groupBoxComments_Text;
        groupBox1.Header = Localizable.Controls.GeneralOptionsControl_groupBox1_Text;
        checkBoxDoNotOverwriteDefaultValuesWithNulls.Content = Localizable.Controls.GeneralOptionsControl_checkBoxDoNotOverwriteDefaultValuesWithNulls_Text;
        checkBoxDoNotProcess.Content = Localizable.Controls.GeneralOptionsControl_checkBoxDoNotProcess_Text;
        checkBoxClearErrors.Content = Localizable.Controls.GeneralOptionsControl_checkBoxClearErrors_Text;
        labelEventListener.Content = Localizable.Controls.GeneralOptionsControl_labelEventListener_Text;
        checkBoxAutoLog.Content = Localizable.Controls.AutoLogForRecordLevelErrors;
        lblEntityName.Content = Localizable.Controls.GeneralOptionsControl_labelEntityName_Text;
        checkBoxEnableSortOptimization.Content = Localizable.Controls.EnableSortOptimization;
    }

    private void txtEntityName_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || DesignerContext.Document is not DataModelDocumentBase) return;

        // The text is trimmed before it is stored, so "  Orders " is saved as "Orders", while the
        // box itself keeps the spaces.
        Action.EntityName = txtEntityName.Text.Trim();
    }
}
