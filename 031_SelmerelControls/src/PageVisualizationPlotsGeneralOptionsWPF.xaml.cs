/*
 * Binds the plot saving options of the current action, read through ISupportsHTMLRendering: a
 * check box that turns saving on and the HTML file path it enables. RefreshView copies the
 * action's values into the controls while _ModifiedByRefresh is set. The handlers wired in the
 * constructor skip writing back while that flag is set; after that, each user change goes straight
 * to the action. The nested general options control gets the same Action and is hidden for
 * correlation analysis actions.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>   A page visualization plots general options WPF. </summary>
public partial class PageVisualizationPlotsGeneralOptionsWPF
{
    /// <summary>   Initializes this object. </summary>
    public PageVisualizationPlotsGeneralOptionsWPF()
    {
        InitializeComponent();

        // Limits the file picker to HTML files.
        fileTextBoxWithButtonControl.FileTypes = [FileType.Html];
        checkBoxFilePath.Checked += CheckBoxFilePath_CheckedChanged;
        checkBoxFilePath.Unchecked += CheckBoxFilePath_CheckedChanged;
        fileTextBoxWithButtonControl.FilePathChanged += FilePathTextBoxAndButtonWithCloudControl_FilePathChanged;

    }

    /// <summary>   Refreshes the view. </summary>
    protected override void RefreshView()
    {
        if (Action == null)
        {
            return;
        }

        try
        {
            _ModifiedByRefresh = true;
            // The cast throws if Action does not implement ISupportsHTMLRendering; the catch below
            // handles that.
            checkBoxFilePath.IsChecked = ((ISupportsHTMLRendering) Action).SavePlotCheckBox;
            fileTextBoxWithButtonControl.FilePath = ((ISupportsHTMLRendering) Action).SavePlotPath;

            // The path box is enabled only while saving is ticked; IsChecked.Value requires a
            // non-null check state.
            if (checkBoxFilePath.IsChecked.Value)
            {
                fileTextBoxWithButtonControl.IsEnabled = true;
            }
            else
            {
                fileTextBoxWithButtonControl.IsEnabled = false;
            }

            visualizationPlotsGeneralOptionsControlWPF.Action = Action;

            if (Action is DataflowItemDataCorrelationAnalysis)
            {
                visualizationPlotsGeneralOptionsControlWPF.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Gives the file control the designer context it uses to resolve files.
            fileTextBoxWithButtonControl.FileContextProvider = DesignerContext;

            _ModifiedByRefresh = false;
        }
        catch (Exception ex)
        {
            // If an exception is thrown, _ModifiedByRefresh stays true, so the handlers skip
            // writes until a later refresh completes; in safe mode the error is not shown.
            if (DesignerContext.IsSafeMode) return;
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void CheckBoxFilePath_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) { return; }
        ((ISupportsHTMLRendering) Action).SavePlotCheckBox = checkBoxFilePath.IsChecked.Value;

        // Applies the same enable rule as RefreshView after the user toggles the box.
        if (checkBoxFilePath.IsChecked.Value)
        {
            fileTextBoxWithButtonControl.IsEnabled = true;
        }
        else
        {
            fileTextBoxWithButtonControl.IsEnabled = false;
        }
    }

    private void FilePathTextBoxAndButtonWithCloudControl_FilePathChanged(object sender, EventArgs e)
    {
        // Ignores path changes caused by RefreshView so the stored path is not written back to
        // itself.
        if (_ModifiedByRefresh) { return; }
        ((ISupportsHTMLRendering) Action).SavePlotPath = fileTextBoxWithButtonControl.FilePath;
    }
}
