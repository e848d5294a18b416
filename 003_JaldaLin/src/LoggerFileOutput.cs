/*
 * File log sink. AppendLine only enqueues the line, and a single long-running background task
 * drains the queue and appends each line to the file. GetContent and Clear run on the caller's
 * thread and share one lock with the writer, so file access never overlaps. Because writes are
 * queued, lines queued just before GetContent may not be in the file yet.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class LoggerFileOutput : Logger.ILoggerOutput
    {
        /// <summary>
        /// DateTime.Now's default ToString, so the format follows the current culture.
        /// </summary>
        private string Time => $"{DateTime.Now}\n";

        private readonly string _path;

        private readonly BlockingCollection<string> _queue;

        private readonly object _locker = new object();

        public LoggerFileOutput(string path)
        {
            _path = path;
            _queue = new BlockingCollection<string>(new ConcurrentQueue<string>());

            {
                Task.Factory.StartNew(() =>
                {
                    // GetConsumingEnumerable blocks while the queue is empty, so this loop keeps
                    // the task alive for the object's lifetime.
                    foreach (var line in _queue.GetConsumingEnumerable())
                    {
                        try
                        {
                            AppendLineImpl(line);
                        }
                        catch (IOException)
                        {
                            // A failed write drops only this line; the consumer keeps running.
                        }
                    }
                }, TaskCreationOptions.LongRunning);
            }
        }

        public string GetContent()
        {
            lock (_locker)
                return File.ReadAllText(_path);
        }

        public void AppendLine(string line) => _queue.Add(line);

        private void AppendLineImpl(string line)
        {
            lock (_locker)
                File.AppendAllText(_path, line + "\n");
        }

        public void Clear()
        {
            // Overwrites the whole file with just the current time and a newline rather than
            // emptying it.
            lock (_locker)
                File.WriteAllText(_path, Time);
        }
    }
}
