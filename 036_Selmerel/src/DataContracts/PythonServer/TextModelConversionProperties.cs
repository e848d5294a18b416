namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// The settings of a text conversion, in the order in which they are shown; the value is the
/// order given to ParameterizeAttribute.
/// </summary>
public enum TextModelConversionProperties
{
    PagesToRead,
    PdfPassword,
    TextConversionModel,
    OCRResolution,
    ApiFlowPath,
    SharedConnectionText,
    ForceOCR,
    SplitOutput,
    ApplyRotationCorrection,
    Deskew
}
