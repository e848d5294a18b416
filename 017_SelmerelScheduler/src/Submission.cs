/*
 * Submission record holding a file location and a status text.
 */
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    public class Submission : PersistableBase
    {
        public string FilePathUrl { get; set; }
        public string Status { get; set; }

    }
}
