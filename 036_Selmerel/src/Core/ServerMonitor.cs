/*
 * Holds one snapshot of a server's load: running jobs, CPU and memory figures, thread and database
 * connection counts, and the time it was taken.
 */
using System;


namespace Selmerel.Core
{
	[Serializable]
	[PersistableTable(TableName = "ServerMonitor")]
	public class ServerMonitor
	{		
		public string ServerName { get; set; }

		public int RunningJobs { get; set; }

		public double CpuLoad { get; set; }

		public double MyCpuLoad { get; set; }

		public double MyMemoryUsage { get; set; }

		public double TotalServerMemory { get; set; }

		public int ThreadCount { get; set; }

		public int DbConnections { get; set; }

		public DateTime CreateDtTm { get; set; }
	}
}
