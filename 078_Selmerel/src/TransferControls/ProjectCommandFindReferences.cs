/*
 * A project-explorer command that is enabled, in the menu and in the popup, only when the current
 * item is a file whose type counts as shared source. When run, it resolves the project's
 * top-folder path and the item's path. Any exception raised while doing so is shown through
 * InfoBoxInvoker against Form.
 */
using System;
using Selmerel.Versioning;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandFindReferences : ProjectExplorerCommandBase
	{
		#region Constructors (1)

		public ProjectCommandFindReferences() { Descriptor = Localizable.Commands.ProjectCommandFindReferences; }

		#endregion Constructors

		#region Overriden Properties (2)
		public override bool PopupEnabled => Enabled;

		public override bool Enabled
        {
			get
			{
				return CurrentItem is ProjectItemFile && CurrentItem.Name.GetFileType().IsSharedSource();
			}    
		}

		#endregion Overriden Properties

		#region Overriden Methods (1)

		protected override void Perform()
		{
			try
            {
                var folderPath = ProjectTree.Project.GetPath(ProjectTree.Project.TopFolder);
                var filePath = ProjectTree.Project.GetPath(CurrentItem);
            }
			catch (Exception ex)
			{
                InfoBoxInvoker.ShowError(Form, ex);
			}
		}

		#endregion Overriden Methods
	}
}
