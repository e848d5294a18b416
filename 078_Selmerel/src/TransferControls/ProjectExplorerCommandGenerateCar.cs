/*
 * Builds an archive from the single selected project file: GetAPIFilePaths resolves the current
 * item's project path and returns it as a one-element array for the base class pipeline.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandGenerateCar : ProjectExplorerCommandGenerateAPICarBase
	{
		public ProjectExplorerCommandGenerateCar()
		{
			Descriptor = Commands.GenerateCar;
		}
        
		protected override string[] GetAPIFilePaths()
		{
            var filePath = ProjectController.Instance.Project.GetPath(CurrentItem as ProjectItemFile);
            
			return new []{ filePath };
		}
	}
}
