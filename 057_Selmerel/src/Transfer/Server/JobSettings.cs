using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// What LorlaviaArchive.CreateJob needs to build a job for a flow: the document, the path it was
    /// opened from, and whether it runs as a preview with which settings.
    /// </summary>
    public class JobSettings
    {
        public FlowDocument Document { get; set; }

        public string FilePath { get; set; }

        public bool IsPreview { get; set; }

        public DataPreviewSettings PreviewSettings { get; set; }
    }
}
