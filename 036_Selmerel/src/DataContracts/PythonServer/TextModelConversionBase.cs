/*
 * Adds the user-facing text-extraction settings to the converter request, each marked with a
 * Parameterize attribute that carries its property id and description. Resolution is an enum view
 * over the integer OCRResolutionValue, which is what gets serialized, and the two private maps
 * convert between them. PagesToRead, ApiFlowPath, Deskew and Resolution are excluded from JSON.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer
{
    public class TextModelConversionBase : ModelConverterRequestBase
    {
        #region Overridden Properties

        /// <summary>
        /// Excluded from JSON, so the page selection isn't carried in the request body.
        /// </summary>
        [JsonIgnore, Parameterize((int)TextModelConversionProperties.PagesToRead, Description = "Specify the number of pages from which you want to extract data.")]
        public string PagesToRead { get; set; } = string.Empty;

        [Parameterize((int)TextModelConversionProperties.PdfPassword, Description = "Enter a password to unlock protected PDF files.")]
        public EncryptedString PdfPassword { get; set; }

        [Parameterize((int)TextModelConversionProperties.TextConversionModel, Description = "Select a model to extract text from documents.")]
        public TextConverterModels TextConverterModel { get; set; } = TextConverterModels.GoogleOCR;

        /// <summary>
        /// Empty by default; subclasses such as AWSTextractRequest override it with a fixed name.
        /// </summary>
        public override string ConverterType { get; set; } = string.Empty;

        [Parameterize((int)TextModelConversionProperties.OCRResolution, Description = "Select the resolution level for text extraction.")]
        [JsonIgnore]
        public OCRResolution Resolution { get { return GetResolutionFromValue(OCRResolutionValue); } set { OCRResolutionValue = SetResolutionToValue(value); } }

        /// <summary>
        /// The default of 4 maps to Auto.
        /// </summary>
        public virtual int OCRResolutionValue { get; set; } = 4;

        [ParameterizeFilePath((int)TextModelConversionProperties.ApiFlowPath, Description = "Select an API flow that returns OCR output for the provided file path.", ParameterLabel = "API Flow Path", FileTypesAllowed = [FileType.API])]
        [JsonIgnore]
        public SharedResourceFilePath ApiFlowPath { get; set; } = new();

        [Parameterize((int)TextModelConversionProperties.SharedConnectionText, ValueType = ParameterValueType.WebServiceConnectionName, Visible = false, ParameterLabel = "Shared Connection", Description = "Select a shared connection that includes a connection to the chosen text converter model.")]
        public string SharedConnectionText { get; set; } = string.Empty;

        [Parameterize((int)TextModelConversionProperties.ForceOCR)]
        public bool ForceOCR { get; set; }

        [Parameterize((int)TextModelConversionProperties.SplitOutput, Description = "Select this option to split extracted text into multiple outputs.")]
        public bool SplitOutput { get; set; }

        [Parameterize((int)TextModelConversionProperties.ApplyRotationCorrection, Description = "Specify how to correct page rotation before processing")]
        public RotationCorrection ApplyRotationCorrection { get; set; }

        [Parameterize((int)TextModelConversionProperties.Deskew, Description = "Enable deskewing to straighten scanned PDF pages before text extraction.")]
        [JsonIgnore]
        public bool Deskew { get; set; } = false;

        #endregion

        #region

        /// <summary>
        /// Values outside 1 to 4 fall back to Medium, so 0 or 7 both read as Medium.
        /// </summary>
        private OCRResolution GetResolutionFromValue(int value)
        {
            return value switch
            {
                1 => OCRResolution.Low,
                2 => OCRResolution.Medium,
                3 => OCRResolution.High,
                4 => OCRResolution.Auto,
                _ => OCRResolution.Medium
            };
        }

        /// <summary>
        /// Any enum value not listed falls back to 2, the value for Medium.
        /// </summary>
        private int SetResolutionToValue(OCRResolution resolution)
        {
            return resolution switch
            {
                OCRResolution.Low => 1,
                OCRResolution.Medium => 2,
                OCRResolution.High => 3,
                OCRResolution.Auto => 4,
                _ => 2
            };
        }

        #endregion
    }
}
