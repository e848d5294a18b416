/*
 * Provides three preview engines that build server requests for a process id and collect the
 * responses. The preview engine pages rows: StartItem advances by the rows received, later pages
 * are appended to the first page's data set, and BuildDataSet returns that set. The pre-analytics
 * and profile engines differ only in the preview setting their constructors change. Each requests
 * all data, keeps only the latest preview response and pages visualize data with its own offset.
 * Visualize requests ask for at most 524288 items per chunk.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.UiSupport
{
    public class DataflowPreviewEngine : DataflowViewEngineBase
    {
        /// <summary>
        /// One offset is shared by preview and visualize paging.
        /// </summary>
        protected int StartItem = 0;

        private AObject Data;

        private readonly int _PreviewRecordCount;

        protected override string ProcessName { get; set; } = "Data Preview";

        public DataflowPreviewEngine(DataflowDocument document, string actionName, DataPreviewType previewType,
            bool recordsWithMessagesOnly, int previewRecordCount = 0)
            : base(document, actionName, previewType, recordsWithMessagesOnly)
        {
            // Zero means no override, so PreviewRecordCount falls back to the base value.
            _PreviewRecordCount = previewRecordCount;
        }

        public override int PreviewRecordCount
        {
            get
            {
                // For example, 500 returns 500, while 0 returns the base class count.
                if (_PreviewRecordCount > 0)
                    return _PreviewRecordCount;
                return base.PreviewRecordCount;
            }
        }
        protected override AObject BuildDataSet()
        {
            return Data;
        }

        protected override PreviewDataRequest BuildPreviewRequest(long id)
        {
            // MaxCount uses the constructor value itself, not PreviewRecordCount, so it is 0 when
            // no count was given.
            return new PreviewDataRequest
                   {
                       ProcessId = id, MaxCount = _PreviewRecordCount,
                       StartIndex = StartItem,
                   };
        }

        protected override PreviewVisualizeRequest BuildVisualizeRequest(long id)
        {
            return new PreviewVisualizeRequest
                   {
                       ProcessId = id, MaxCount = 524288,
                       StartIndex = StartItem
                   };
        }

        protected override void ProcessPreviewData(PreviewResponse previewData)
        {
            // The first call (StartItem 0), or one with no rows held yet, replaces Data. Later
            // pages append: a first page of 100 rows sets StartItem to 100, and a second page of
            // 100 grows Data to 200 rows and StartItem to 200. Name and Types are overwritten only
            // when the response supplies them.
            if (StartItem > 0 && Data?.rows?.Count > 0)
            {
                if (previewData.Data?.rows?.Count > 0)
                    Data.rows.AddRange(previewData.Data.rows);
                Data.name = previewData.Data?.name ?? Data.name;
                Data.Types = previewData.Data?.Types ?? Data.Types;
            }
            else
                Data = previewData.Data;

            StartItem += previewData.Data?.rows?.Count ?? 0;
        }

        protected override void ProcessVisualizeData(VisualizeResponse previewData)
        {
            // Visualize chunks advance the same StartItem used for preview paging.
            StartItem += previewData.Data?.Length ?? 0;
        }

        /// <summary>
        /// Public route to change the name, since the property setter is protected.
        /// </summary>
        public void SetProcessName(string processName)
        {
            ProcessName = processName;
        }
    }

    public class DataflowPreAnalyticsEngine : DataflowViewEngineBase
    {
        private AObject Data;

        private int VisualizeStartItem;

        protected override string ProcessName { get; set; } = Strings.QuickProfile;

        public DataflowPreAnalyticsEngine(DataflowDocument document, string actionName)
            : base(document, actionName, DataPreviewType.AllData, false)
        {
            // Switches statistical testing off for this engine; the profile engine instead sets
            // IsProfile.
            PreviewSettings.StatisticalTest = StatisticalTestMode.NonStatisticalTest;
        }

        protected override PreviewDataRequest BuildPreviewRequest(long id)
        {
            // Leaves StartIndex and MaxCount at their defaults.
            return new PreviewDataRequest { ProcessId = id, UserInfo = new UserInfo(true) };
        }

        protected override PreviewVisualizeRequest BuildVisualizeRequest(long id)
        {
            return new PreviewVisualizeRequest
                   {
                       ProcessId = id, MaxCount = 524288,
                       StartIndex = VisualizeStartItem, UserInfo = new UserInfo(true)
                   };
        }

        protected override void ProcessVisualizeData(VisualizeResponse previewData)
        {
            // Each chunk moves the offset on, so paging ends when the server has no more records.
            VisualizeStartItem += previewData.Data?.Length ?? 0;
        }

        protected override void ProcessPreviewData(PreviewResponse previewData)
        {
            // Each response replaces the previous data; nothing accumulates.
            Data = previewData.Data;
        }

        protected override AObject BuildDataSet()
        {
            return Data;
        }
    }

    public class DataflowProfileEngine : DataflowViewEngineBase
    {
        private AObject Data;

        private int VisualizeStartItem;

        protected override string ProcessName { get; set; } = Strings.QuickProfile;

        public DataflowProfileEngine(DataflowDocument document, string actionName)
            : base(document, actionName, DataPreviewType.AllData, false)
        {
            // Marks the preview settings as a profile run.
            PreviewSettings.IsProfile = true;
        }

        protected override PreviewDataRequest BuildPreviewRequest(long id)
        {
            return new PreviewDataRequest { ProcessId = id, UserInfo = new UserInfo(true) };
        }

        protected override PreviewVisualizeRequest BuildVisualizeRequest(long id)
        {
            return new PreviewVisualizeRequest
                   {
                       ProcessId = id, MaxCount = 524288,
                       StartIndex = VisualizeStartItem, UserInfo = new UserInfo(true)
                   };
        }

        protected override void ProcessVisualizeData(VisualizeResponse previewData)
        {
            // Each chunk moves the offset on, so paging ends when the server has no more records.
            VisualizeStartItem += previewData.Data?.Length ?? 0;
        }

        protected override void ProcessPreviewData(PreviewResponse previewData)
        {
            Data = previewData.Data;
        }

        protected override AObject BuildDataSet()
        {
            return Data;
        }
    }
}
