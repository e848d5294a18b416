/*
 * Holds a static list of record previewers, which the previewer constructors add themselves to.
 * NotifyPreviewCommands calls Notification on every registered previewer whose FullName differs
 * from the given command's FullName, so that previewer's siblings get unchecked.
 */
using Selmerel.Dataprep;
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public static class AtlRecordPreviewNotificationManager
{
    public static void NotifyPreviewCommands(AtlToolbarPreviewCommandBase command)
    {
        foreach (var recordPreviewer in RecordPreviewers)
        {
            if (recordPreviewer.FullName != command.FullName)
            {
                recordPreviewer.Notification();
            }
        }
    }

    public static List<AtlRecordPreviewer> RecordPreviewers = new List<AtlRecordPreviewer>();
}
