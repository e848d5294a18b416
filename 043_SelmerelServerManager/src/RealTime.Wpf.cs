/*
 * Scheduler window variant that reports real-time mode and limits its file types to real-time job
 * values.
 */
using Selmerel.Core;
using Selmerel.IDE;


namespace Selmerel.ServerManager
{
    public class DocumentWindowRealTimeWPF : DocumentWindowSchedulerWPF
    {
        public DocumentWindowRealTimeWPF(IDocumentWindow holder) : base(holder)
        {
            FileTypes = new FileType[] { Selmerel.Core.FileType.RtJobVal };
        }

        public override bool IsRealTimeMode => true; 
       
    }
}
