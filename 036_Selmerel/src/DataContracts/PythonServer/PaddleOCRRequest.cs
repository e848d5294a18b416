/*
 * A PaddleOCR request: a fixed converter name plus the model directories, algorithm name,
 * pdftotext path and resolution that the server reads, all serialized under snake_case keys.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer
{
    public class PaddleOCRRequest : ModelConverterRequestBase
    {
        #region Overridden Properties

        /// <summary>
        /// Always reads as the PaddleOCR member's name.
        /// </summary>
        public override string ConverterType => TextConverterModels.PaddleOCR.ToString();

        [JsonIgnore]
        public override string Extension => ".pdf";

        #endregion

        #region Extended Properties

        [JsonProperty("recognition_model_directory")]
        public string RecognitionModelDirectory { get; set; } = @"temp/en_PP-OCRv4_rec_infer";

        /// <summary>
        /// A public field rather than a property; Newtonsoft still serializes it because of its
        /// JsonProperty attribute.
        /// </summary>
        [JsonProperty("recognition_algo_name")]
        public string RecognitionAlgoName = "SVTR_LCNet";

        [JsonProperty("detection_model_directory")]
        public string DetectionModelDirectory { get; set; } = @"temp/en_PP-OCRv3_det_slim_infer";

        [JsonProperty("classification_model_directory")]
        public string ClassificationModelDirectory { get; set; } = @"temp/ch_ppocr_mobile_v2.0_cls_infer";

        [JsonProperty("pdf_to_text_exe_path")]
        public string PdfToTextExePath { get; set; } = "pdftotext.exe";

        /// <summary>
        /// Sent as a plain integer; unlike TextModelConversionBase, this class has no Resolution
        /// enum view of it.
        /// </summary>
        [JsonProperty("resolution")]
        public int OCRResolutionValue { get; set; } = 2;

        #endregion
    }
}
