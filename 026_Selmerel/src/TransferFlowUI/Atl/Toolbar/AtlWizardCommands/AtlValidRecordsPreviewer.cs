/*
 * Checkable toolbar command that sets its flag and asks the current document window for an
 * asynchronous script preview at the Success log level. It registers itself with the notification
 * manager, so a sibling preview can clear it through Notification.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

/// <summary>
/// Toggle that previews only the records that pass validation with no messages.
/// </summary>
public class AtlValidRecordsPreviewer : AtlRecordPreviewer
{
    public AtlValidRecordsPreviewer()
    {
        Name = "PreviewValidRecords";
        Descriptor = Localizable.Commands.AtlScriptCommandPreviewValidRecords;

        var img = GetImage("DP_PreviewValid");
        ToolbarImage = img;
        MenuImage = img;
        IsCheckable = true;
        AtlRecordPreviewNotificationManager.RecordPreviewers.Add(this);
    }

    protected override bool IsRecordPreviewerChecked { get; set; }


    /// <summary>
    /// Reports unchecked while the command is disabled, even if the flag is still set.
    /// </summary>
    public override bool Checked => Enabled && IsRecordPreviewerChecked;

    protected override void ExecuteAsync()
    {
            IsRecordPreviewerChecked = true;
            CurrentDocumentWindow
                ?.PerformAsyncScriptPreview(Transfer.LogLevelType.Success);
    }

    public override void Notification()
    {
        SetButtonCheckedProperty();
            IsRecordPreviewerChecked = false;
    }
}
