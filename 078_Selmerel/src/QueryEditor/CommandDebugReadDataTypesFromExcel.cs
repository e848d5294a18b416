/*
 * Development command that asks for an Excel workbook and loads data type definitions from it
 * through DataTypesPersister, showing any failure in an error box.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataTransfer.General;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	internal class CommandDebugReadDataTypesFromExcel : DevCommandBase
	{
		public CommandDebugReadDataTypesFromExcel()

		{
			Category = "Development";
			// Name is set to nameof(CommandDebugReadDataTypesFromExcel), so it has its own name
			// and does not collide with other commands.
			Name = nameof(CommandDebugReadDataTypesFromExcel);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = "Read data types from Excel Workbook",
			};

            ImageSource image = IconManager.MissingIconImage;
			MenuImage = image;

            ToolbarImage = image;
		}

		public override bool Enabled
		{
			get { return true; }
		}

		protected override void Perform()
		{
			try
			{
				var dataTypeOutputFile = GetFileToRead("Data type output file", FileType.Excel, "DataTypeOutputFile");
				// A cancelled or blank selection returns before anything is loaded.
				if (string.IsNullOrWhiteSpace(dataTypeOutputFile))
					return;

				DataTypesPersister.LoadTypes(dataTypeOutputFile);
			}
			catch (System.Exception e)
			{
				// Failures from the file picker and from loading both end up here, because both
				// are inside the try.
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
