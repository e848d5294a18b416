/*
 * Carries a transfer progress value and a message as public fields.
 */
using System;

namespace JaldaLin
{
    public class FileTransferProgressArgs
    {
        public int Progress;
        public string Message;

        public FileTransferProgressArgs(int progress, string message)
        {
            Progress = progress;
            Message = message;
        }
    }
}
