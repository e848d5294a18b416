/*
 * Keeps a WPF editor for a run-package workflow action in step with its WorkflowItemDataRunSSIS
 * object: control events write the program path, package path, flags and argument text straight
 * into Action, and RefreshView copies Action back into the controls. While RefreshView runs,
 * _Refreshing is set so that the three text and path handlers return instead of writing the values
 * being loaded back into Action.
 */
using System;
using System.Windows.Documents;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for RunSSISControlWPF.xaml
/// </summary>
public partial class RunSSISControlWPF : FlowActionControlBaseWPF
{
    /// <summary>
    /// Set only for the span of RefreshView; the text and path handlers test it so that loading
    /// values into the controls does not feed them back into Action.
    /// </summary>
    private bool _Refreshing;

    public RunSSISControlWPF()
    {
        InitializeComponent();
        textBoxExecutable.FileTypes = [FileType.Exe];
        textBoxFilePath.FileTypes = [FileType.SSISPackage];
        textBoxExecutable.FilePathChanged += TextBoxExecutable_FilePathChanged;
        textBoxFilePath.FilePathChanged += TextBoxFilePath_FilePathChanged;
        checkBoxFailTaskIfNotSuccess.Click += checkBoxFailTaskIfNotSuccess_CheckedChanged;
        checkBoxWaitForTask.Click += checkBoxWaitForTask_CheckedChanged;
        textBoxParameters.TextChanged += TextBoxParameters_TextChanged;
    }

    private void TextBoxParameters_TextChanged(object? sender, EventArgs? e)
    {
        if (_Refreshing)
        {
            return;
        }
        // The range runs from the document's start to its end, so its Text holds every paragraph,
        // with paragraph breaks turned into line breaks.
        var c = new TextRange(
            textBoxParameters.Document.ContentStart,
            textBoxParameters.Document.ContentEnd
        );
        Action.ArgumentParameters = c.Text;
    }

    private void TextBoxFilePath_FilePathChanged(object? sender, EventArgs? e)
    {
        if (_Refreshing)
        {
            return;
        }
        Action.SSISFilePath = textBoxFilePath.FilePath;
    }

    private void TextBoxExecutable_FilePathChanged(object? sender, EventArgs? e)
    {
        if (_Refreshing)
        {
            return;
        }
        Action.ProgramName = textBoxExecutable.FilePath;
    }

    private void checkBoxFailTaskIfNotSuccess_CheckedChanged(
        object? sender,
        EventArgs? e
    )
    {
        // Returns without writing when _Suspended is set; unlike the text handlers, this handler
        // does not test _Refreshing.
        if (_Suspended)
        {
            return;
        }
        // IsChecked is a nullable bool, so the indeterminate state (null) is stored as false.
        Action.FailIfUnsuccessful = checkBoxFailTaskIfNotSuccess.IsChecked ?? false;
    }

    private void checkBoxWaitForTask_CheckedChanged(object? sender, EventArgs? e)
    {
        if (_Suspended)
        {
            return;
        }
        Action.WaitForJobToFinish = checkBoxWaitForTask.IsChecked ?? false;
    }

    public new WorkflowItemDataRunSSIS Action
    {
        // The 'as' cast gives null when the base action is of any other type, and the handlers
        // would then fail on dereference.
        get => base.Action as WorkflowItemDataRunSSIS;
        set => base.Action = value;
    }

    protected override void RefreshView()
    {
        _Refreshing = true;
        base.RefreshView();
        textBoxExecutable.FilePath = Action.ProgramName;
        textBoxFilePath.FilePath = Action.SSISFilePath;
        checkBoxFailTaskIfNotSuccess.IsChecked = Action.FailIfUnsuccessful;
        checkBoxWaitForTask.IsChecked = Action.WaitForJobToFinish;
        // The document's existing blocks are removed first. Blank or whitespace-only parameters
        // add no paragraph, leaving the editor empty.
        textBoxParameters.Document.Blocks.Clear();
        // For example, a value of "  " leaves the document with no blocks.
        if (!string.IsNullOrWhiteSpace(Action.ArgumentParameters))
        {
            textBoxParameters.Document.Blocks.Add(
                new Paragraph(new Run(Action.ArgumentParameters))
            );
        }
        _Refreshing = false;
    }
}
