/*
 * Holds text-converter settings with defaults: empty strings, Medium OCR resolution, one space
 * between Excel columns, a tab size of 4 and no blank lines before end of file. ForceOCR and
 * SplitOutput start false and can only be set from inside this assembly.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.Transfer.Dataflow
{
    public class TextConverterActionState
    {
        public string SourceFilePath { get; set; } = string.Empty;
        public string OutputDirectory { get; set; } = string.Empty;
        public OCRResolution Resolution { get; set; } = OCRResolution.Medium;
        public string PagesToRead { get; set; } = string.Empty;
        public string SharedConnectionAudio { get; set; } = string.Empty;
        public string SharedConnectionText { get; set; } = string.Empty;
        public string SpeechToTextModel { get; set; } = string.Empty;
        public string TextConverterModel { get; set; } = string.Empty;
        public int SpaceBetweenExcelColumns { get; set; } = 1;
        public string GoogleCredentialsFile { get; set; } = string.Empty;
        public bool ForceOCR { get; internal set; }
        public int TabSize { get; set; } = 4;
        public string ApiFlowPath { get; set; } = string.Empty;
        public string BucketName { get; set; } = string.Empty;
        public int BlankLinesBeforeEndOfFile { get; set; } = 0;
        public bool SplitOutput { get; internal set; }
    }
}
