/*
 * Declares the contract for a legacy updater that moves through Idle, Magic and Upload, reports
 * progress and failures through events, and can be stopped, cancelled or resumed.
 */
namespace JaldaLin
{
    public enum LegacyStates
    {
        Idle,
        Magic,
        Upload
    }

    public interface ILegacyUpdater
    {
        LegacyStates State { get; }
        LegacyProgress Progress { get; }
        bool IsWorking { get; }
        event Action ProgressChanged;
        event Action<string> Failed;
        LegacyInfo? ProbeUpdateForImport(Stream stream);
        LegacyInfo? ProcessUpdate(Stream stream);
        void Resume();
        void ResumeAfterDisconnect();
        void StartMagic();
        void StartUpload();
        void Stop();
        void Cancel();
        void SetProgress(float progress);
        void Minus1KB();
    }
}
