/*
 * Checkable toolbar previewer that runs the current document's script preview at the
 * ErrorsAndWarnings log level. The constructor registers the instance in the shared
 * AtlRecordPreviewNotificationManager.RecordPreviewers list. Running it sets the checked flag and
 * starts the preview. Notification refreshes the button and then clears the flag.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlErrorAndWarningRecordsPreviewer : AtlRecordPreviewer
{
    public AtlErrorAndWarningRecordsPreviewer()
    {
        Name = nameof(AtlErrorAndWarningRecordsPreviewer);
        Descriptor = Localizable.Commands.AtlScriptCommandPreviewErrorAndWarningRecords;
        var command = GetImage("DP_PreviewErrorsAndWarnings");
        ToolbarImage = command;
        MenuImage = command;
        IsCheckable = true;
        AtlRecordPreviewNotificationManager.RecordPreviewers.Add(this);
    }

    protected override bool IsRecordPreviewerChecked { get; set; }

    /// <summary>
    /// A disabled previewer never reports checked, whatever the flag holds.
    /// </summary>
    public override bool Checked => Enabled && IsRecordPreviewerChecked;

    protected override void ExecuteAsync()
    {
        IsRecordPreviewerChecked = true;
        // With no Dataprep document selected, the flag is still set but no preview runs.
        CurrentDocumentWindow?.PerformAsyncScriptPreview(LogLevelType.ErrorsAndWarnings);
    }

    public override void Notification()
    {
        // This runs before the flag is cleared, so it still sees the value ExecuteAsync set.
        SetButtonCheckedProperty();
        IsRecordPreviewerChecked = false;
    }
}
