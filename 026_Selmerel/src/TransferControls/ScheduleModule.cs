/*
 * Registers the schedule module with the IDE. It links the new-schedule command into the File
 * menu's new-object expander and registers both editor window types, the schedule file window and
 * the scheduler job window, along with the scheduler template.
 */
using System;
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class ScheduleModule : DiagramModuleBase
    {
        protected override Type CommandType => typeof(ScheduleFileCommandBase);

        /// <summary>
        /// This name is the Category "ScheduleFile" and the Name "NewSchedule" that
        /// ScheduleFileCommandNew sets.
        /// </summary>
        protected override string NewCommandName => "ScheduleFile.NewSchedule";

        protected override FileMruInfo ModuleMruInfo =>
            new(Mru.Schedules, Strings.Schedules, Strings.Schedule1);

        protected override void AddCommandsToMenuItems()
        {
            // The explicit cast throws if the "File.NewObjectExpander" command does not implement
            // the expander interface.
            var ide = IdeManager.Instance;
            ((ISelmerelBarExpanderButtonCommand)ide.BarManager.Commands["File.NewObjectExpander"])
                .CommandLinks.Add(ide.MakeLink(NewCommandName));
        }

        protected override void AddDocumentWindowTypes()
        {
            DocumentWindowTypes.Add(new DocumentWindowProperties(
                typeof(DocumentWindowScheduleFileWPF),
                FileType.Schedule,
                DocDesc.Schedules.NewFilePrefix,
                Strings.Schedule11));

            DocumentTemplates.Add(new DocumentTemplateSchedulerFile());

            // The scheduler job window gets null here, where the schedule window gets a display
            // string.
            DocumentWindowTypes.Add(new DocumentWindowProperties(
                typeof(DocumentWindowScheduler2WPF),
                FileType.SchedulerJob,
                DocDesc.Schedule.NewFilePrefix,
                null));
        }
    }
}
