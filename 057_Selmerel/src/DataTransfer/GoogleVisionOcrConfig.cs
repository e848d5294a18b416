using Selmerel.Core;
using Newtonsoft.Json;
using System.Text.Json;
using Selmerel.Transfer;
using LocNamespace = Selmerel.Localization;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Settings for one OCR run. Every member except OutputFilePath and RotationCorrection must be
    /// set at construction, and RotationCorrection is the only one that can change afterwards.
    /// </summary>
    public record GoogleVisionOcrConfig
    {
        public required string ApiKey { get; init; }
        public required string FilePath { get; init; }
        public required string CloudOutputPath { get; init; }
        public required string TempDirectory { get; init; }
        public required string PdfToTextExePath { get; init; }
        public required IFlowRuntimeContext Context { get; init; }
        public required string ConnectionString { get; init; }
        public string OutputFilePath { get; init; }
        public string RotationCorrection { get; set; }
    }
}
