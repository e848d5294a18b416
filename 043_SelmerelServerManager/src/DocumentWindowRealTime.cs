/*
 * Scheduler window that always runs in real-time mode and lists only report files.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
	public class DocumentWindowRealTime : DocumentWindowScheduler
	{
		public DocumentWindowRealTime()
			: base()
		{
			FileTypes = new FileType[] { FileType.Report };
		}

		public override bool IsRealTimeMode => true;
	}
}
