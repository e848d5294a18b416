/*
 * Runs Google Vision OCR on a file by copying the request settings into a GoogleVisionOcrConfig
 * and returning the service's text output.
 */
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer
{
	public class GoogleOCRFileConverter
	{
		public string ModelName;
		public string Extension;
		public IFlowRuntimeContext context;

		/// <summary>
		/// The one-argument constructor leaves ModelName null and assumes a .pdf extension.
		/// </summary>
		public GoogleOCRFileConverter(IFlowRuntimeContext context)
		{
			ModelName = null;
			Extension = ".pdf";
			this.context = context;
		}

		public GoogleOCRFileConverter(IFlowRuntimeContext context, string model, string extension)
		{
			ModelName = model;
			Extension = extension;
			this.context = context;
		}

		public async Task<string> Convert(GoogleOcrRequest requestOptions, CancellationToken cancellationToken, bool isPdf = false)
		{
			// The API key, paths and connection come from the request; the temp folder comes from
			// TempFileManager, and the rotation flag is passed as its string form.
			var config = new GoogleVisionOcrConfig
			{
				ApiKey = requestOptions.GoogleApiKey.Value,
				FilePath = requestOptions.SourceFilePath,
				CloudOutputPath = requestOptions.CloudOutputPath,
				TempDirectory = Core.TempFileManager.GetTempPath(),
				PdfToTextExePath = "pdftotext.exe",
				Context = context,
				ConnectionString = requestOptions.ConnectionString,
				OutputFilePath = requestOptions.OutputFilePath,
				RotationCorrection = requestOptions.ApplyRotationCorrection.ToString(),
			};
			var ocrService = new GoogleVisionOcrService(config);

			var output = await ocrService.PerformOCR(cancellationToken);

			return output;
		}
	}

}
