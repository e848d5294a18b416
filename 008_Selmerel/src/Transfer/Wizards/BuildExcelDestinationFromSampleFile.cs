/*
 * Lets the user pick an Excel sample file and rebuilds the destination layout from it. The steps
 * match the delimited variant: a validated path, an early return on cancel, the path stored in a
 * new FilePath on the destination's layout-building options, the build mode set, then a page
 * rebuild.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class BuildExcelDestinationFromSampleFile : BuildFromSampleFileBase
	{
		public BuildExcelDestinationFromSampleFile()
		{
			Name = "BuildDestinationExcelLayoutFileFromFile";
			Descriptor = Localizable.Commands.BuildExcelDestinationFromSampleFile;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportToExcel16);
		}

		protected override void Perform()
		{
			// GetFilePath returns null both on cancel and on an invalid path, so this one check
			// covers both.
			string filePath = GetFilePath(FileTypes.Excel);

			if (filePath == null)
			{
				return;
			}

			this.LayoutPage.Setting.Destination.LayoutBuildingOptions.SourceSampleFilePathpath = new FilePath();
			this.LayoutPage.Setting.Destination.LayoutBuildingOptions.SourceSampleFilePathpath.SetPath(filePath, true);
			// Sets the build mode to BuildFromSampleFile so the rebuild below reads the sample file.
			this.LayoutPage.Setting.Destination.LayoutBuildingOptions.LayoutBuildingProcess =
			  LayoutBuildingProcess.BuildFromSampleFile;

			this.LayoutPage.RebuildLayout();
		}
	}
}
