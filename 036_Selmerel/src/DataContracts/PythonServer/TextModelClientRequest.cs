/*
 * Request types for a text-conversion server, one per converter: Tesseract and Google OCR, PDF to
 * text, a default file converter, a custom OCR API, text to PDF, and Excel or delimited-file
 * extraction. Each subclass overrides ConverterType with an enum member name, which Json.NET
 * writes as converter_type unless that property is marked JsonIgnore. Each subclass then adds its
 * own snake_case fields. GoogleOcrRequest derives from TextModelConversionBase rather than
 * ModelConverterRequestBase, and it sends its API key and connection string as headers rather than
 * in the body.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public class TesseractRequest : ModelConverterRequestBase
{
    [JsonIgnore]
    public override string Extension => ".pdf";

    [JsonProperty("converter_type")]
    public override string ConverterType => TextConverterModels.TesseractOCR.ToString();

    [JsonProperty("pdf_to_text_exe_path")]
    public string PdfToTextExePath { get; set; } = "pdftotext.exe";

    [JsonProperty("resolution")]
    public int OCRResolutionValue { get; set; } = 2;
}

public class DefaultFileToTextRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")] 
    public override string ConverterType => RegularTextConverterModels.DefaultFileConverter.ToString();

    [JsonProperty("language")]
    public string Language { get; set; } = "en";
}

public class PDFToExeRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => RegularTextConverterModels.PdfToText.ToString();
    [JsonProperty("pdf_to_text_exe_path")]
    public string PdfToTextExePath { get; set; } = "pdftotext.exe";
}

public class GoogleOcrRequest : TextModelConversionBase
{
    [JsonProperty("cloud_output_path")]
    public string CloudOutputPath { get; set; }

    [JsonProperty("converter_type")]
    public override string ConverterType => TextConverterModels.GoogleOCR.ToString();

    [JsonIgnore]
    public override string Extension => ".pdf";

    /// <summary>
    /// Null values become empty strings, so both header keys are always present.
    /// </summary>
    public override Dictionary<string, string> GetHeaders()
    {
        var headers = new Dictionary<string, string>
        {
            { "ConnectionString", ConnectionString ?? ""},
            { "api_key", GoogleApiKey.Value ?? ""}
        };

        return headers;
    }

    /// <summary>
    /// JsonIgnore keeps the key out of the request body; it is sent only in the api_key header.
    /// </summary>
    [JsonIgnore]
    public EncryptedString GoogleApiKey { get; set; } = new EncryptedString();

    [JsonProperty("pdf_to_text_exe_path")]
    public string PdfToTextExePath { get; set; } = "pdftotext.exe";
}


public class CustomOcrApiRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => TextConverterModels.CustomOCRApi.ToString();

    /// <summary>
    /// JsonIgnore keeps this property out of the serialized request body.
    /// </summary>
    [JsonIgnore]
    public string ApiFlowPath { get; set; } = string.Empty;
}

public class TextToPdfRequest : ModelConverterRequestBase
{
    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("is_annotations")]
    public bool IsAnnotations {get; set;}

    [JsonProperty("cloud_output_path")]
    public string CloudOutputPath {get; set;}

    [JsonProperty("upload_file_to_cloud_path")]
    public string CloudUploadPath { get; set; } = string.Empty;

    /// <summary>
    /// Overriding the property gives it the output_file_path JSON name and an empty default.
    /// </summary>
    [JsonProperty("output_file_path")]
    public override string OutputFilePath { get; set; } = string.Empty;

    [JsonProperty("extract_text")]
    public bool ExtractText { get; set; } = false;
}

public class ExcelDelimitedFileToTextRequest : ModelConverterRequestBase
{
    /// <summary>
    /// ConverterType is JsonIgnore here, so unlike the other requests this body has no
    /// converter_type field.
    /// </summary>
    [JsonIgnore]
    public override string ConverterType => RegularTextConverterModels.ExcelDelimitedFileToText.ToString();

    [Parameterize(215, Description = "Specify the name of the worksheet from which you want to read data.")]
    public string WorkSheetName { get; set; } = string.Empty;

    /// <summary>
    /// Defaults: 5 spaces separate columns, 5 blank rows mark the end of the data, and tabs expand
    /// to 8 columns.
    /// </summary>
    [Parameterize(218, Description = "Specify the number of spaces needed to define column separation for data extraction.")]
    public int SpaceBetweenExcelColumns { get; set; } = 5;

    [Parameterize(220, Description = "Specify the number of blank rows that indicate the end of the file in the Excel sheet.")]
    public int BlankLinesBeforeEndOfFile { get; set; } = 5;

    [Parameterize(222, Description = "Specify the tab spacing to be used in the extracted text.")]
    public int TabSize { get; set; } = 8;
}
