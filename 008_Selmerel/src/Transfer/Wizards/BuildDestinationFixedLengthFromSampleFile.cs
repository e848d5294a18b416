/*
 * Builds a fixed-length destination layout from a sample file the user chooses. Perform copies
 * encoding, record length, delimiter and header settings from the destination's writer options
 * into new reader options. It then opens a marker dialog that auto-marks column positions for the
 * user to adjust. On OK the page receives the sample path, record length and positions and builds
 * the layout. Cancelling either dialog leaves the page unchanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class BuildDestinationFixedLengthFromSampleFile : BuildFromSampleFileBase
	{
		public BuildDestinationFixedLengthFromSampleFile()
		{
			Name = "BuildDestinationFixedLengthFileFromFile";
			Descriptor = Localizable.Commands.BuildDestinationFixedLengthFromSampleFile;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.FixedSource16);
		}

		protected override void Perform()
		{
			string filePath = GetFilePath(FileTypes.Fixed);

			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}

            var page = (WizardPageFixedLengthLayoutDestination)LayoutPage;
            // The casts require the page to be a WizardPageFixedLengthLayoutDestination whose
            // destination is a FixedLayout with FixedWriterOptions; otherwise an
            // InvalidCastException is thrown.
            FixedReaderOptions options = GetReaderOptions((FixedWriterOptions)((FixedLayout)page.Setting.Destination).WriterOptions);
			options.FilePathResolved.SetPath(filePath, true);			
			int recordLength;
			List<int> positions = GetPositions(options, out recordLength);
			if (positions == null)
			{
				return;
			}

            page.SampleFilePath = filePath;
            page.RecordLength = recordLength;
            page.SamplePositions = positions;
			page.BuildLayoutFromSampleFile(null);
		}

	    private FixedReaderOptions GetReaderOptions(FixedWriterOptions writerOptions)
	    {
	        var options = new FixedReaderOptions
	        {
	            Encoding = writerOptions.Encoding,
	            RecordLength = writerOptions.RecordLength,
	            RecordDelimiter = writerOptions.RecordDelimiter,
	            FirstRowContainsHeaders =  writerOptions.FirstRowContainsHeaders,
	        };

	        return options;
	    }

	    /// <summary>
	    /// Returns null when the dialog is not closed with OK, and Perform treats that as a cancel;
	    /// recordLength then stays 0.
	    /// </summary>
	    private List<int> GetPositions(FixedReaderOptions options, out int recordLength)
		{
			recordLength = 0;

			var markerForm = new FixedLengthMarkerForm();
			markerForm.StartPosition = FormStartPosition.CenterScreen;
			markerForm.FixedWidthBuilder.Options = options;

			// Positions are marked automatically before the dialog opens, so the user starts from
			// suggested positions instead of an empty list.
			markerForm.FixedWidthBuilder.AutoMarkPositions();

			if (markerForm.ShowDialog() == DialogResult.OK)
			{
				recordLength = (int)markerForm.FixedWidthBuilder.RecordLength;
				return markerForm.FixedWidthBuilder.Positions;
			}

			return null;
		}
	}
}
