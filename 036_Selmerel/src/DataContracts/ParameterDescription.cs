/*
 * Holds user-facing help strings for text-converter parameters. They sit in a nested static class,
 * so callers write ParameterDescription.TextConvertor followed by the constant name. Because these
 * are const, their values are compiled into every assembly that uses them.
 */
namespace Selmerel.DataContracts;

public static class ParameterDescription
{
    /// <summary>
    /// The nested class is spelled TextConvertor, and references must use that spelling.
    /// </summary>
    public static class TextConvertor
    {
        public const string SpeechToTextModels = "Select a model to convert speech into text.";
        /// <summary>
        /// Pairs with SpeechToTextModels: the chosen connection has to reach the model selected
        /// there.
        /// </summary>
        public const string SharedConnection = "Select a shared connection that includes a link to the chosen speech-to-text model.";
        public const string IdentifySpeakers = "If there are multiple speakers in the source audio, select this option to identify each speaker in the extracted text.";
        public const string PdfPassword = "Enter a password to unlock protected PDF files.";
        public const string PagesToRead = "Specify the number of pages from which you want to extract data.";
        public const string TextConverterModels = "Select a model to extract text from documents.";
        /// <summary>
        /// The text-extraction counterpart of SharedConnection, paired with TextConverterModels.
        /// </summary>
        public const string SharedConnectionText = "Select a shared connection that includes a connection to the chosen text converter model.";
        public const string SplitOutput = "Select this option to split extracted text into multiple outputs.";
        public const string Resolution = "Select the resolution level for text extraction.";
        /// <summary>
        /// Describes an API flow option that takes the file path and returns OCR output.
        /// </summary>
        public const string ApiFlowPath = "Select an API flow that returns OCR output for the provided file path.";
        public const string Deskew = "Enable deskewing to straighten scanned PDF pages before text extraction.";
        public const string WorkSheetName = "Specify the name of the worksheet from which you want to read data.";
        /// <summary>
        /// Excel-specific, like BlankLinesBeforeEndOfFile below it.
        /// </summary>
        public const string SpaceBetweenExcelColumns = "Specify the number of spaces needed to define column separation for data extraction.";
        public const string BlankLinesBeforeEndOfFile = "Specify the number of blank rows that indicate the end of the file in the Excel sheet.";
        public const string TabSize = "Specify the tab spacing to be used in the extracted text.";
        public const string RotationStrategy = "Specify how to correct page rotation before processing";
    }
}
