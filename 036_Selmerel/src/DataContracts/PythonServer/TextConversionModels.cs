namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// Represents the available text converter models for text extraction from a PDF.
/// </summary>
public enum TextConverterModels
{
    PaddleOCR,
    TesseractOCR,
    GoogleOCR,
    TextractOCR,
    CustomOCRApi,
    OPENAIMODEL,
    NONE
}

/// <summary>
/// Converters for files that need no OCR.
/// </summary>
public enum RegularTextConverterModels
{
    DefaultFileConverter,
    PdfToText,
    ExcelDelimitedFileToText
}

public enum CrawlerType
{
    Scrapy,
    BeautifulSoup
}

/// <summary>
/// Auto lets the converter pick the resolution.
/// </summary>
public enum OCRResolution
{
    Low,
    Medium,
    High,
    Auto
}

public enum RotationCorrection
{
    None,
    OCR_Based,
    ML_Based
}
