/*
 * Writes a status message to the file path held in file, shortened to at most 50 characters and
 * retried when the write throws.
 */
using System.Threading;

namespace Selmerel.Core
{
    /// <summary>
    /// This static class is useful for writes progress of data model to a file.
    /// </summary>
    public static class ProgressReporter
    {
        public static string file;
        public static int MAX = 5;

        public static void SendMessagetoProgressForm(string message)
        {

            if (message.Length > 50)
            {
                // A 60-character message becomes its first 47 characters plus three dots, exactly
                // 50.
                message = message.Substring(0, 47) + "...";
            }
            bool written = false;
            int count = MAX;
            // Makes up to MAX attempts, 100 ms apart; if all of them fail, the message is dropped
            // without an exception.
            while (!written && count > 0)
            {
                try
                {
                    FilePath.WriteAllText(file, message);
                    written = true;
                }
                catch
                {
                    written = false;
                    Thread.Sleep(100);
                    count--;
                }
            }
        }
    }
}
