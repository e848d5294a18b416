/*
 * Keeps a thread-safe, process-wide register of open files for diagnostics. Entries are recorded
 * only while QA, debug or instrumentation is on. Register stores the path, a unique id, the local
 * time and the caller's stack, and returns null when the flag is off, so callers must allow for
 * that. GetDataTable exports all current entries as an "OpenFiles" table, and Unregister removes
 * them by id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Linq;

namespace Selmerel.Core
{
    public class OpenFileInfo
    {
        public int Id;
        public string Path;
        public DateTime RegisteredDtTm;
        public string Stack;

        /// <summary>
        /// Removes this entry from the shared register by its Id.
        /// </summary>
        public void Unregister()
        {
            OpenFiles.Unregister(Id);
        }
    }

    public static class OpenFiles
    {
        private static readonly ConcurrentDictionary<int, OpenFileInfo> FileInfos = new ConcurrentDictionary<int, OpenFileInfo>();
        private static int LastId;
        public static int Count => FileInfos.Count;

        public static IEnumerable<OpenFileInfo> OpenFileInfos => FileInfos.Values;

        public static OpenFileInfo Register(string path)
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return null;
            }

            // Interlocked keeps ids unique when several threads register at once.
            var id = Interlocked.Increment(ref LastId);
            // StackTrace(2) starts two frames up, skipping Register and its direct caller.
            var info = new OpenFileInfo { Path = path, Id = id, Stack = new StackTrace(2).ToString(), RegisteredDtTm = DateTime.Now };
            FileInfos.TryAdd(info.Id, info);

            return info;
        }

        public static AObject GetDataTable()
        {
            var aob = new AObject();
            var type = new AType { name = "OpenFiles" };

            type.AddColumn("FilePath", DataType.String);
            type.AddColumn("Time", DataType.Date);
            type.AddColumn("Location", DataType.String);
            aob.Types.Add(type);

            // Each entry becomes one row in FilePath, Time, Location order, matching the columns
            // added above.
            foreach (var fileInfo in FileInfos.Select(item => item.Value))
            {
                aob.AddRow(type, fileInfo.Path, fileInfo.RegisteredDtTm, fileInfo.Stack);
            }

            return aob;
        }

        /// <summary>
        /// If the flag is switched off after a file was registered, its entry is not removed here.
        /// </summary>
        public static void Unregister(int id)
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return;
            }

            FileInfos.TryRemove(id, out _);
        }
    }
}
