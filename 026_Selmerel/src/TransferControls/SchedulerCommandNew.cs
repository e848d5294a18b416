using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Creates a new job schedule document window.
    /// </summary>
    public class SchedulerCommandNew : SchedulerCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SchedulerCommandNew"/> class.
        /// </summary>
        public SchedulerCommandNew()
        {
            Name = "NewJobSchedule";
            Descriptor = Localizable.Commands.SchedulerCommandAddTask;

            var image = IconManager.GetImage(Localizable.Images.Task16, ImageMode.ForToolbar);
            MenuImage = image;
            ToolbarImage = image;
        }

        /// <summary>
        /// Gets a value indicating whether the command can ever be Popuped.
        /// </summary>
        public override bool PopupEnabled => true;
        /// <summary>
        /// Gets a value indicating whether the command is currently enabled.
        /// </summary>
        public override bool Enabled => PopupEnabled;

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // The cast assumes the created window is a scheduler window. The file type and name
            // are set after activation.
            var document = (DocumentWindowScheduler2WPF) IdeManager.Instance
                .CreateNewFileDocument(nameof(DocumentWindowScheduler2WPF), null);
            document.Activate(true);
            document.FileTypes = FileType.DteSchedule;
            // Gives the window the next free default document name.
            document.Text = IdeManager.Instance.GetNextDocumentName(document);
        }
    }
}
