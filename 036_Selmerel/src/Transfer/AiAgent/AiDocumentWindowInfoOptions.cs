/*
 * Option bags that say which parts of a document window to describe to the AI. Each subclass
 * covers one kind of window and adds its own switches and limits.
 */
namespace Selmerel.Transfer.AiAgent
{
    public class AiDocumentWindowInfoOptions
    {
        public string? DocumentPath { get; set; }
        public bool IncludeClientContext { get; set; }
    }

    public class AiDataModelWindowOptions : AiDocumentWindowInfoOptions
    {
        public bool IncludeAttributes { get; set; }
        public bool SelectedEntitiesOnly { get; set; }

        public string EntityFilterExpression { get; set; } = string.Empty;
        /// <summary>
        /// List properties start empty rather than null, so callers can add to them directly.
        /// </summary>
        public List<string> EntityNames { get; set; } = [];
        public List<string> EntityTypes { get; set; } = [];
        /// <summary>
        /// Defaults to true, so only the current view is covered unless a caller clears it.
        /// </summary>
        public bool CurrentViewOnly { get; set; } = true;
        public List<string> SelectedEntityNames { get; set; } = [];
        public List<string> SelectedAttributeNames { get; set; } = [];
    }

    public class AiDataModelView
    {
        public string Name { get; set; }
        public bool IsCurrent { get; set; }
        public List<string> EntityNames { get; set; } = [];
    }

    public class AiDataPrepWindowOptions : AiDocumentWindowInfoOptions
    {
        public bool IncludeSampleData { get; set; }
        public bool IncludeSelectedData { get; set; }
        /// <summary>
        /// Both row limits default to 50.
        /// </summary>
        public int SampleDataRowCount { get; set; } = 50;
        public int SelectedDataRowCount { get; set; } = 50;
    }

    public class AiReportMinerWindowOptions : AiDocumentWindowInfoOptions
    {
        /// <summary>
        /// Has no initializer, so it is 0 unless set.
        /// </summary>
        public int DocumentRowCount { get; set; }
        public bool IncludeAllRegions { get; set; }
        public bool IncludeVisibleLines { get; set; }
        public bool IncludeDocumentText { get; set; }
    }
}
