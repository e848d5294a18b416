using System;
using System.Collections.Generic;
using System.IO;

namespace Selmerel.IDE
{
    /// <summary>
    /// Watches the files open in the IDE and reports changes made outside it. DisableAll and
    /// EnableAll bracket the IDE's own writes, so they raise no event.
    /// </summary>
    public class FileMonitor
    {
        private readonly Dictionary<string, FileSystemWatcher> _Watchers =
            new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        private bool _Enabled = true;

        public event EventHandler<FileMonitorEventArgs> FilesChanged;

        public void AddMonitor(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return;

            lock (_Watchers)
            {
                if (_Watchers.ContainsKey(filePath))
                    return;

                var watcher = new FileSystemWatcher(Path.GetDirectoryName(Path.GetFullPath(filePath)), Path.GetFileName(filePath))
                {
                    NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size
                };
                watcher.Changed += (sender, e) =>
                {
                    if (_Enabled)
                        FilesChanged?.Invoke(this, new FileMonitorEventArgs(new[] { filePath }));
                };
                watcher.EnableRaisingEvents = true;
                _Watchers.Add(filePath, watcher);
            }
        }

        public void RemoveMonitor(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            lock (_Watchers)
            {
                if (_Watchers.Remove(filePath, out var watcher))
                    watcher.Dispose();
            }
        }

        public void DisableAll()
        {
            _Enabled = false;
        }

        public void EnableAll()
        {
            _Enabled = true;
        }
    }

    public class FileMonitorEventArgs : EventArgs
    {
        public FileMonitorEventArgs(string[] filePaths)
        {
            FilePaths = filePaths;
        }

        public string[] FilePaths { get; }
    }
}
