/*
 * Lets the user pick a delimited sample file and rebuilds the destination layout from it. Perform
 * gets a validated path from the base helper and stops on cancel. It then stores the path in a new
 * FilePath on the destination's layout-building options, switches the build mode and asks the page
 * to rebuild.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class BuildDelimitedDestinationFromSampleFile : BuildFromSampleFileBase
	{
		public BuildDelimitedDestinationFromSampleFile()
		{
			Name = "BuildDestinationDelimitedLayoutFileFromFile";
			Descriptor = Localizable.Commands.BuildDelimitedDestinationFromSampleFile;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportToCSV16);
		}

		protected override void Perform()
		{
			string filePath = GetFilePath(FileTypes.Delimited);

			if (filePath == null)
			{
				return;
			}

            // A fresh FilePath replaces any earlier sample path before the new one is set on it.
            this.LayoutPage.Setting.Destination.LayoutBuildingOptions.SourceSampleFilePathpath = new FilePath();
            this.LayoutPage.Setting.Destination.LayoutBuildingOptions.SourceSampleFilePathpath.SetPath(filePath, true);
            // The build mode must be set to BuildFromSampleFile before RebuildLayout, which reads
            // these options.
            this.LayoutPage.Setting.Destination.LayoutBuildingOptions.LayoutBuildingProcess =
              LayoutBuildingProcess.BuildFromSampleFile;

			this.LayoutPage.RebuildLayout();
		}
	}
}
