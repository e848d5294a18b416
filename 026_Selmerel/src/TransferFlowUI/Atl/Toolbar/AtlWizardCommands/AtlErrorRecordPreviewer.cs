/*
 * Checkable previewer that works like AtlErrorAndWarningRecordsPreviewer but previews at the Error
 * log level. It registers itself in the shared RecordPreviewers list, and Notification refreshes
 * the button before clearing the checked flag.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlErrorRecordPreviewer : AtlRecordPreviewer
{
    public AtlErrorRecordPreviewer()
    {
        Name = nameof(AtlErrorRecordPreviewer);
        Descriptor = Localizable.Commands.AtlScriptCommandPreviewErroneousRecords;
        var command = GetImage("DP_PreviewErrors");
        ToolbarImage = command;
        MenuImage = command;
        IsCheckable = true;
        AtlRecordPreviewNotificationManager.RecordPreviewers.Add(this);
    }

    /// <summary>
    /// A disabled previewer never reports checked, whatever the flag holds.
    /// </summary>
    public override bool Checked => Enabled && IsRecordPreviewerChecked;

    protected override bool IsRecordPreviewerChecked { get; set; }

    protected override void ExecuteAsync()
    {
        IsRecordPreviewerChecked = true;
        // With no Dataprep document selected, the flag is still set but no preview runs.
        CurrentDocumentWindow?.PerformAsyncScriptPreview(LogLevelType.Error);
    }

    public override void Notification()
    {
        SetButtonCheckedProperty();
        IsRecordPreviewerChecked = false;
    }
}
