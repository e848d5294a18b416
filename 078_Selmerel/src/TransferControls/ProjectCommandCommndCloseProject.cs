using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Closes the current project; the true argument to CloseProject is passed as is.
    /// </summary>
    class ProjectCommandCommndCloseProject : ProjectCommandBase
    {
        public ProjectCommandCommndCloseProject()
        {
            Descriptor = Commands.ProjectCommandCommandCloseProject;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.ProjectExplorerCloseProject);
        }

        public override bool Enabled => Controller.Project != null;

        protected override void Perform()
        {
            Controller.CloseProject(true);
        }
    }
}
