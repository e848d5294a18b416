/*
 * Adapts FileSystemWatcher to IFileSystemMonitor. Every property forwards to the watcher, and the
 * watcher's Created and Error events are re-raised. Poll does nothing because the watcher pushes
 * changes itself.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	class FileSystemWatcherWrapper : DisposableBase, IFileSystemMonitor, DataContracts.IFileArrivalMonitor
	{
		private readonly FileSystemWatcher _Watcher;
		public FileSystemWatcherWrapper(string path)
		{
			// FileSystemWatcher throws ArgumentException here for an empty or nonexistent path, so
			// a bad directory fails at construction rather than through Error.
			_Watcher = new FileSystemWatcher(path);

			_Watcher.Created += _Watcher_Created;
			_Watcher.Error += _Watcher_Error;
		}

		void _Watcher_Error(object sender, ErrorEventArgs e)
		{
            // Passes the watcher's own sender along, so handlers receive the FileSystemWatcher and
            // not this wrapper.
            Error?.Invoke(sender, e);
        }

		void _Watcher_Created(object sender, FileSystemEventArgs e)
		{
            Created?.Invoke(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the watcher stops its events before the base cleanup runs.
            _Watcher?.Dispose();
            base.Dispose(disposing);
		}

        public event FileSystemEventHandler Created;

		public bool EnableRaisingEvents
		{
			get
			{
				return _Watcher.EnableRaisingEvents;
			}
			set
			{
				_Watcher.EnableRaisingEvents = value;
			}
		}

		public event ErrorEventHandler Error;

		public string Filter
		{
			get
			{
				return _Watcher.Filter;
			}
			set
			{
				_Watcher.Filter = value;
			}
		}

		public bool IncludeSubdirectories
		{
			get
			{
				return _Watcher.IncludeSubdirectories;
			}
			set
			{
				_Watcher.IncludeSubdirectories = value;
			}
		}

		public NotifyFilters NotifyFilter
		{
			get
			{
				return _Watcher.NotifyFilter;
			}
			set
			{
				_Watcher.NotifyFilter = value;
			}
		}

		/// <summary>
		/// A larger buffer lets the watcher queue more changes before it raises Error for an
		/// overflow.
		/// </summary>
		public int InternalBufferSize
		{
			get
			{
				return _Watcher.InternalBufferSize;
			}
			set
			{
				_Watcher.InternalBufferSize = value;
			}
		}

		public string Path
		{
			get
			{
				return _Watcher.Path;
			}
			set
			{
				_Watcher.Path = value;
			}
		}

		void IFileSystemMonitor.Poll()
		{}
	}
}
