/*
 * Event data holding a process id, which is set only through the constructor.
 */
using System;

namespace Selmerel.BaseControls
{
	public class MonitorEventArgs : EventArgs
	{
		public MonitorEventArgs(long processId)
		{
			ProcessId = processId;
		}

		public long ProcessId { get; private set; }
	}
}
