/*
 * OCR provider with a settable source path, a start call for server use returning a string, and a
 * void StartOCRAsync.
 */
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    public interface IOcrProvider
    {
        string SourcePath { get; set; }
        string StartOCRForServer();
        void StartOCRAsync();
    }
}
