/*
 * Edits a data-profile item: a field-level statistics choice, an output file location and whether
 * a date-time is appended to the file name. The constructor configures the enum combo box and a
 * write-mode file picker, and wires their change events. RefreshView loads the item's values into
 * them with _ModifiedByRefresh raised. The handlers return early while that flag is set and
 * otherwise write user changes back. Setting DesignerContext also hands it to the file picker as
 * its file context provider.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DesignerContext = Selmerel.Transfer.DesignerContext;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Log_and_Profile_Editors;

using Selmerel.Localization;

using static Selmerel.Localization.Localizable;

/// <summary>
///     Interaction logic for DataProfileEditorControl.xaml
/// </summary>
public partial class DataProfileEditorControlWPF
{
    public DataProfileEditorControlWPF()
    {
        InitializeComponent();
        // The combo box lists the FieldLevelStatisticsType values, and CurrentEnumValue is read
        // and set as that enum.
        comboBox1.EnumType = typeof(FieldLevelStatisticsType);
        comboBox1.SelectionChanged += comboBox1_SelectedIndexChanged;
        filePathTextBoxAndButtonWithCloudControl1.FilePathChanged += fileTextBoxAndButton_FilePathChanged;

        // Both Checked and Unchecked go to one handler, so either transition updates the item.
        checkBoxAutoAppend.Checked += checkBoxAutoAppend_CheckedChanged;
        checkBoxAutoAppend.Unchecked += checkBoxAutoAppend_CheckedChanged;

        filePathTextBoxAndButtonWithCloudControl1.Description = "File Location";
        filePathTextBoxAndButtonWithCloudControl1.FileTypes = [FileType.DataProfile];
        filePathTextBoxAndButtonWithCloudControl1.FileUsage = FileUsage.Write;
    }

    public override DesignerContext DesignerContext
    {
        get => base.DesignerContext;
        set
        {
            base.DesignerContext = value;
            // A null context is not passed on, so the picker keeps any provider it already had.
            if (value != null)
            {
                filePathTextBoxAndButtonWithCloudControl1.FileContextProvider = value;
            }
        }
    }

    /// <summary>
    /// The as operator yields null when Action is another type, and the handlers below would then
    /// throw NullReferenceException.
    /// </summary>
    private DataflowItemDataProfile CurrentInstance => Action as DataflowItemDataProfile;

    private void fileTextBoxAndButton_FilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // The picker's path string is wrapped in a SharedResourceFilePath before it is stored on
        // the item.
        CurrentInstance.FilePath = new SharedResourceFilePath(filePathTextBoxAndButtonWithCloudControl1.FilePath);
    }

    /// <summary>
    ///     Handles changes to selected field level statistics type.
    /// </summary>
    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // do not fire if form is refreshed
        if (_ModifiedByRefresh) return;

        // update profile with selected value
        CurrentInstance.FieldLevelStatistics = (FieldLevelStatisticsType)comboBox1.CurrentEnumValue;
    }

    private void checkBoxAutoAppend_CheckedChanged(object sender, EventArgs e)
    {
        // do not fire if form is refreshed
        if (_ModifiedByRefresh) return;

        CurrentInstance.AppendDateTimeToFileName = checkBoxAutoAppend.IsChecked.GetValueOrDefault();
    }

    protected override void RefreshView()
    {
        // The base class refreshes first, and only the assignments below are shielded by the flag.
        base.RefreshView();

        _ModifiedByRefresh = true;

        comboBox1.CurrentEnumValue = CurrentInstance.FieldLevelStatistics;
        filePathTextBoxAndButtonWithCloudControl1.FilePath = CurrentInstance.FilePath;
        checkBoxAutoAppend.IsChecked = CurrentInstance.AppendDateTimeToFileName;


        _ModifiedByRefresh = false;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        label3.Content = Localizable.Controls.DataProfileEditorControl_label3_Text;

        filePathTextBoxAndButtonWithCloudControl1.DirectoryDefaultTag =
            Localizable.Controls.DataProfileEditorControl_fileTextBoxAndButton_DirectoryDefaultTag;
        filePathTextBoxAndButtonWithCloudControl1.FilePathLabelText =
            Localizable.Controls.DataProfileEditorControl_fileTextBoxAndButton_FilePathLabelText;

        groupBox.Header = Localizable.Controls.DataProfileEditorControl_groupBox_Text;

        checkBoxAutoAppend.Content = Localizable.Controls.DataProfileEditorControl_checkBoxAutoAppend_Text;
    }
}
