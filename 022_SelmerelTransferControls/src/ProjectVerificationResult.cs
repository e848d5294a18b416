using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Messages of a project check, one entry per checked file. Items are added from parallel
    /// checks.
    /// </summary>
    internal class ProjectVerificationResult
    {
        public string FilePath { get; set; }
        public ConcurrentDictionary<string, ProjectItemVerificationResult> Items { get; } = new ConcurrentDictionary<string, ProjectItemVerificationResult>();

        public void AddItem(string filePath, VerificationMessageList messages)
        {
            Items[filePath] = new ProjectItemVerificationResult { FilePath = filePath, Messages = messages };
        }
    }

    internal class ProjectItemVerificationResult
    {
        public string FilePath { get; set; }
        public VerificationMessageList Messages { get; set; }
    }
}
