/*
 * Scanner contract that passes each found bridge to the StartScan callback, plus optional password
 * and debug serial settings.
 */
namespace JaldaLin
{
    public interface IBridgeScanner
    {
        bool IsScanning();
        bool IsAvailable();
        void StartScan(Action<BridgeScan> callback);
        void StopScan();
    }
    
    public interface IBridgeScannerWithPasswordParameter
    {
        void SetPassword(string password);

        void SetDebugSerial(string serial);
    }
}
