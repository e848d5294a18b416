/*
 * Contract for OCR work with settable source and target paths and two start methods.
 */
namespace Selmerel.DataTransfer;

public interface IOcrProvider
{
    string SourcePath { get; set; }
    string TargetPath { get; set; }

    string StartOCRForServer();
    void StartOCRAsync();
}
