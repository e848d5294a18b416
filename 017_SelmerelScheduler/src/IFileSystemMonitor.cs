/*
 * Mirrors FileSystemWatcher settings for path, filter, subdirectories and notify flags, raises
 * Created and Error events, and adds Poll and disposal.
 */
using System;
using System.IO;

namespace Selmerel.Scheduler
{
	public interface IFileSystemMonitor:IDisposable
	{
		bool EnableRaisingEvents { get; set; }
		string Filter { get; set; }
		bool IncludeSubdirectories { get; set; }
		NotifyFilters NotifyFilter { get; set; }
		string Path { get; set; }

		event FileSystemEventHandler Created;

		event ErrorEventHandler Error;

		void Poll();
	}
}
