/*
 * Edits a REST OpenAPI dataflow item's regression directory and random-input-data setting. Setting
 * ItemData fills both controls from the item, and user edits to either control write back to it;
 * the _Refreshing flag suppresses those write-backs while the controls are being filled.
 */
using Selmerel;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
	public partial class TestConfigControl : UserControl
	{
		public TestConfigControl()
		{
			InitializeComponent();
			filePathTextBoxRegressionDirectory.ApplyControlFormatting = false;
			filePathTextBoxRegressionDirectory.AllowFileEdit = true;
			filePathTextBoxRegressionDirectory.AllowSkinning = true;
			filePathTextBoxRegressionDirectory.FilePathChanged += FilePathTextBoxControlRegressionDirectory_FilePathChanged;

		}

		DataflowItemDataRestOpenApi _ItemData;
		public DataflowItemDataRestOpenApi ItemData
		{
			get => _ItemData;
			// The view refreshes only for a non-null item; assigning null leaves the controls
			// showing their previous values.
			set { _ItemData = value; if (value != null) RefreshView(); }
		}

		bool _Refreshing;

		private void RefreshView()
		{
			// Set before the controls are touched so the change handlers they raise skip writing
			// back to ItemData.
			_Refreshing = true;

			if (ItemData?.RegressionDirectory != null)
			{
				filePathTextBoxRegressionDirectory.FilePath = new FilePath(ItemData.RegressionDirectory);
			}
			else
			{
				filePathTextBoxRegressionDirectory.FilePath = null;
			}

			checkBoxUseRandomData.Checked = ItemData.UseRandomInputData;

			_Refreshing = false;
		}

		private void FilePathTextBoxControlRegressionDirectory_FilePathChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			ItemData.RegressionDirectory = new FilePath(filePathTextBoxRegressionDirectory.FilePath);
		}

        private void checkBoxUseRandomData_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // Turning random data off is refused while the item has no input text. Re-checking the
            // box re-enters this handler with Checked true, so true is what gets stored.
            if (!checkBoxUseRandomData.Checked && string.IsNullOrWhiteSpace(ItemData.InputText))
            {
                InfoBox.ShowError("Please provide input data in the input layout screen.");
                checkBoxUseRandomData.Checked = true;
            }

			ItemData.UseRandomInputData = checkBoxUseRandomData.Checked;
        }
    }
}
