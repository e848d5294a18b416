/*
 * A Textract OCR request for the Python server: the JSON body names the converter and OCR
 * settings, while the connection string, AWS region and keys go out only as headers, since
 * AwsSignature is excluded from JSON.
 */
using Selmerel.Core.RestApi;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selmerel.DataContracts.PythonServer
{
    public class AWSTextractRequest : TextModelConversionBase
    {
        #region Overridden Properties

        [JsonProperty("converter_type")]
        public override string ConverterType => TextConverterModels.TextractOCR.ToString();

        [JsonIgnore]
        public override string Extension => ".pdf";

        /// <summary>
        /// Header keys are the property names, e.g. "AwsRegion" and "SecretKey", and null values
        /// are sent as empty strings.
        /// </summary>
        public override Dictionary<string, string> GetHeaders()
        {
            return new()
            {
                { nameof(ConnectionString), ConnectionString ?? "" },
                { nameof(AwsSignature.AwsRegion), AwsSignature.AwsRegion ?? "" },
                { nameof(AwsSignature.AccessKey), AwsSignature.AccessKey.Value ?? "" },
                { nameof(AwsSignature.SecretKey), AwsSignature.SecretKey.Value ?? "" }
            };
        }

        #endregion

        #region Extended Properties

        [JsonIgnore]
        public AwsSignatureAuthInfo AwsSignature { get; set; } = new AwsSignatureAuthInfo();

        [JsonProperty("pdf_to_text_exe_path")]
        public string PdfToTextExePath { get; set; } = "pdftotext.exe";

        /// <summary>
        /// Overrides the base default of 4 with 2, so Resolution reads Medium unless it is set.
        /// </summary>
        [JsonProperty("resolution")]
        public override int OCRResolutionValue { get; set; } = 2;

        #endregion
    }
}
