/*
 * Asks for a project file path and creates a new Integration project at it. The command is bound
 * to Ctrl+Shift+A.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;

using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandNewProject : ProjectCommandBase
    {
        #region Constructor

        public ProjectCommandNewProject()
        {
            Name = "NewProject";
            Descriptor = Localizable.Commands.ProjectCommandNewProject;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Project16, ImageMode.Strict);

            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.A);
        }

        #endregion

        #region Methods

        protected override void Perform()
        {
            // The base class supplies the path prompt for the Project file type.
            var filePath = GetProjectFilePath(FileType.Project, "ProjectFile");

            // A null or blank path ends the command without creating anything.
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            Controller.CreateNewProject(filePath, ProjectType.Integration, false);
        }

        #endregion

    }
}
