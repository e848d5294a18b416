/*
 * Declares the ScheduleFile command category and its new command. The new command is always
 * enabled; it opens a new scheduler job document seeded with an empty ScheduledJobTransfer.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class ScheduleFileCommandBase : FlowCommandBase
    {
        protected ScheduleFileCommandBase()
        {
            Category = "ScheduleFile";
        }
    }

    public class ScheduleFileCommandNew : ScheduleFileCommandBase
    {
        public ScheduleFileCommandNew()
        {
            Name = "NewSchedule";
            Descriptor = Commands.CommandScheduleNew;
            var media = IconManager.GetImage(Images.Task16);
            ToolbarImage = media;
            MenuImage = media;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            // The window type is named by its simple class name, so it must match the name under
            // which the module registers DocumentWindowScheduler2WPF.
            IdeManager.Instance.CreateNewFileDocument(
                typeof(DocumentWindowScheduler2WPF).Name,
                new ScheduledJobTransfer());
        }
    }
}
