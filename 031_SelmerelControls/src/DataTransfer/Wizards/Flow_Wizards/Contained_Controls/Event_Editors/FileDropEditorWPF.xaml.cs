/*
 * Edits a file-drop data source item in a WPF form. The constructor sets control limits and wires
 * change handlers. RefreshView copies the item's directory, subdirectory, polling and filter
 * settings into the controls. Each handler writes one control's value back to the item. The shared
 * _ModifiedByRefresh flag stays raised for the whole of RefreshView, so the change events fired by
 * those assignments are not written back to the item they were just read from.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Event_Editors;

using Selmerel.Localization;

using static Selmerel.Localization.Localizable;

/// <summary>
///     Interaction logic for FileDropEditor.xaml
/// </summary>
public partial class FileDropEditorWPF
{
    public FileDropEditorWPF()
    {
        InitializeComponent();
        filePathTextBoxAndButtonControlDirectory.Height = 40;
        // The polling interval is limited to 0 through 10000 and starts at 30 until RefreshView
        // loads the item's own value.
        numericUpDownPollingInterval.Maximum = 10000;
        numericUpDownPollingInterval.Value = 30;
        numericUpDownPollingInterval.Minimum = 0;
        filePathTextBoxAndButtonControlDirectory.FileTypes = [FileType.AllTypes];

        filePathTextBoxAndButtonControlDirectory.FilePathChanged
            += filePathTextBoxAndButtonControlDirectory_FilePathChanged;

        textBoxFilter.TextChanged += textBoxFilter_TextChanged;
        // Click is raised by user clicks and not by setting IsChecked in code, so only user
        // toggles reach these two handlers.
        checkBoxUsePolling.Click += checkBoxUsePolling_CheckedChanged;
        checkBoxWatchSubdirectories.Click += checkBoxWatchSubdirectories_CheckedChanged;
        numericUpDownPollingInterval.ValueChanged += numericUpDownPollingInterval_ValueChanged;
    }

    /// <summary>
    /// This is a direct cast: Action must be a DataflowItemDataSourcetFileDrop, otherwise every
    /// access throws InvalidCastException.
    /// </summary>
    private DataflowItemDataSourcetFileDrop CurrentInstance => (DataflowItemDataSourcetFileDrop)Action;

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        filePathTextBoxAndButtonControlDirectory.FilePath = CurrentInstance.DirectoryToWatch;
        checkBoxWatchSubdirectories.IsChecked = CurrentInstance.IncludeSubdirectories;
        checkBoxUsePolling.IsChecked = CurrentInstance.UsePolling;
        numericUpDownPollingInterval.Value = CurrentInstance.PollingIntervalInSeconds;
        textBoxFilter.Text = CurrentInstance.Filter;
        _ModifiedByRefresh = false;
    }

    private void filePathTextBoxAndButtonControlDirectory_FilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        CurrentInstance.DirectoryToWatch = filePathTextBoxAndButtonControlDirectory.FilePath;
    }

    private void textBoxFilter_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        CurrentInstance.Filter = textBoxFilter.Text;
    }

    private void checkBoxWatchSubdirectories_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // An indeterminate (null) check state is saved as false.
        CurrentInstance.IncludeSubdirectories = checkBoxWatchSubdirectories.IsChecked.GetValueOrDefault();
    }

    private void checkBoxUsePolling_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        CurrentInstance.UsePolling = checkBoxUsePolling.IsChecked.GetValueOrDefault();
    }

    private void numericUpDownPollingInterval_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // The control value is cast to int because the item's property takes a whole number of
        // seconds.
        CurrentInstance.PollingIntervalInSeconds = (int)numericUpDownPollingInterval.Value;
    }


    /// <summary>
    /// Sets each label, group header and check box caption from the localized Controls resources,
    /// after the base class has done its own localization.
    /// </summary>
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        groupBoxDroppedFileName.Header = Localizable.Controls.FileDropEditor_groupBoxDroppedFileName_Text;
        label5.Content = Localizable.Controls.FileDropEditor_label5_Text;
        labelDirectory.Content = Localizable.Controls.FileDropEditor_labelDirectory_Text;
        labelFilter.Content = Localizable.Controls.FileDropEditor_labelFilter_Text;
        label3.Content = Localizable.Controls.FileDropEditor_label3_Text;
        label2.Content = Localizable.Controls.FileDropEditor_label2_Text;
        checkBoxUsePolling.Content = Localizable.Controls.FileDropEditor_checkBoxUsePolling_Text;
        checkBoxWatchSubdirectories.Content = Localizable.Controls.FileDropEditor_checkBoxWatchSubdirectories_Text;
    }
}
