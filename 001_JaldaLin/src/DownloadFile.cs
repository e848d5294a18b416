/*
 * Download item whose status setter raises DownloadEnded when the status changes to COMPLETED,
 * CANCELED or FAILED.
 */
using System;

namespace JaldaLin
{
    public class DownloadFile : IDownloadFileBase
    {
        private DownloadFileStatus _status;

        public DownloadFileStatus Status
        {
            get => _status;
            set
            {
                // Assigning the current value again returns here, so a repeated terminal status
                // raises DownloadEnded only once.
                if (Equals(_status, value))
                {
                    return;
                }

                _status = value;
                // Moving between two different terminal statuses, such as COMPLETED then FAILED,
                // raises the event again.
                if (_status == DownloadFileStatus.COMPLETED || _status == DownloadFileStatus.CANCELED || _status == DownloadFileStatus.FAILED)
                    OnDownloadEnded();
            }
        }

        public string StatusDetails { get; set; } = "";

        public event Action DownloadEnded;

        protected virtual void OnDownloadEnded()
        {
            DownloadEnded?.Invoke();
        }
    }
}
