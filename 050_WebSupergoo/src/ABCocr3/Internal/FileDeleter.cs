/*
 * Deletes files in the background: Add queues a path and, on the first call, starts one background
 * thread. That thread wakes every second, tries to delete each queued file that still exists, and
 * drops a path once the file is gone. A deletion that fails leaves the path queued, so it is
 * retried on the next pass. Pending deletions are abandoned when the process exits.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace WebSupergoo.ABCocr3.Internal
{
    internal sealed class FileDeleter
    {
        public FileDeleter()
        {
        }

        /// <summary>
        /// Names is both the queue and the lock that guards it and the one-time start of Thread.
        /// Duplicate paths are allowed, and all copies are dropped in the same pass once the file
        /// no longer exists.
        /// </summary>
        static List<string> Names = new List<string>();
        static System.Threading.Thread Thread = null;
        public static void Add(string file)
        {
            lock (Names)
            {
                if (Thread == null)
                {
                    Thread = new Thread(Run);
                    Thread.Name = h.bz(146977143);
                    Thread.IsBackground = true;
                    Thread.Start();
                }
                Names.Add(file);
            }
        }

        private static void Run()
        {
            for (; ; )
            {
                // The lock is held for the whole pass, including deletions, so Add blocks until
                // the pass ends.
                lock (Names)
                {
                    if (Names.Count > 0)
                    {
                        List<string> removal = new List<string>();
                        foreach (string name in Names)
                        {
                            try
                            {
                                if (File.Exists(name))
                                {
                                    XSettings.DeleteFile(name);
                                }
                            }
                            catch
                            {
                            }

                            // Existence is checked again instead of trusting the delete call, so a
                            // path leaves the list only when the file is really gone.
                            if (!File.Exists(name))
                            {
                                removal.Add(name);
                            }
                        }

                        foreach (string removed in removal)
                        {
                            Names.Remove(removed);
                        }
                    }
                }
                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}
