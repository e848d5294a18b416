/*
 * Development command that asks for an output Excel workbook and writes the data type definitions
 * to it through DataTypesPersister, showing any failure in an error box.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataTransfer.General;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	internal class CommandDebugWriteDataTypesToExcel : DevCommandBase
	{
		public CommandDebugWriteDataTypesToExcel()

		{
			Category = "Development";
			// Name is set to nameof(CommandDebugWriteDataTypesToExcel), so it has its own name
			// and does not collide with other commands.
			Name = nameof(CommandDebugWriteDataTypesToExcel);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = "Write data types to Excel Workbook",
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
				// The picker runs inside the try, so its failures are shown as well. A cancelled
				// or blank choice writes nothing.
				var dataTypeOutputFile = GetFileToWrite("Data type output file", FileType.Excel, "DataTypeOutputFile", null);
				if (string.IsNullOrWhiteSpace(dataTypeOutputFile))
					return;

				DataTypesPersister.Write(dataTypeOutputFile);
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
