using System.Collections.Generic;
namespace Selmerel.VisualizationDashboard
{
    /// <summary>
    /// Keeps an ordered list of rendered graphs with a cursor into it; out-of-range moves return
    /// string.Empty rather than throwing.
    /// </summary>
    public class GraphIterator
    {
        private int _currentGraph;

        public AnalyticsErrorInfo ErrorInfo { get; set; }
        public List<string> Graphs { get; } = [];
        public List<string> ModelInfos { get; } = [];

        public int Count()
        {
            return Graphs.Count;
        }

        /// <summary>
        /// Current graph index will be moved next graph in sequence and returned. This will not overwrite existing
        /// content
        /// </summary>
        /// <returns>Next graph in order</returns>
        public string GetNextGraph()
        {
            // The cursor only advances when a later graph exists, so at the last graph (or with an
            // empty list) it stays put and returns empty.
            return _currentGraph >= Graphs.Count - 1 ? string.Empty : Graphs[++_currentGraph];
        }

        /// <summary>
        /// Current graph index will be moved previous graph in sequence and returned.  This will not overwrite existing
        /// content
        /// </summary>
        /// <returns>Previous graph in order</returns>
        public string GetPreviousGraph()
        {
            // At index 0 or with no graphs the cursor is left unchanged and empty is returned.
            return Graphs.Count < 1 || _currentGraph < 1 ? string.Empty : Graphs[--_currentGraph];
        }

        /// <summary>
        /// Same bounds as GetNextGraph but the cursor is not moved.
        /// </summary>
        public string PeekNextGraph()
        {
            return _currentGraph >= Graphs.Count - 1 ? string.Empty : Graphs[_currentGraph + 1];
        }

        public string PeekPreviousGraph()
        {
            return Graphs.Count < 1 || _currentGraph < 1 ? string.Empty : Graphs[_currentGraph - 1];
        }

        public string GetCurrentGraph()
        {
            // An index outside the list, such as one Reset set before the list is filled, returns
            // empty.
            return _currentGraph < 0 || _currentGraph >= Graphs.Count ? string.Empty : Graphs[_currentGraph];
        }

        public int GetCurrentGraphIndex()
        {
            return _currentGraph;
        }

        /// <summary>
        /// Clears graphs, model infos and error, then places the cursor at index; e.g. Reset(2)
        /// makes the third graph current once filled.
        /// </summary>
        public void Reset(int index)
        {
            ErrorInfo = null;
            this.Graphs.Clear();
            this.ModelInfos.Clear();
            _currentGraph = index;
        }
    }

    public class AnalyticsErrorInfo
    {
        public AnalyticsErrorInfo(string error)
        {
            Message = error;
        }

        public AnalyticsErrorInfo(string error, AnalyticsErrorInfo innerErrorInfo)
        {
            Message = error;
            InnerErrorInfo = innerErrorInfo;
        }

        public string Message { get; set; }
        public AnalyticsErrorInfo InnerErrorInfo { get; set; }

        /// <summary>
        /// Only the message of the direct inner error is included; deeper inner errors are dropped.
        /// </summary>
        public string GetErrorHtml()
        {
            return new QueryEditor.AnalyticsWorkbenchErrorHtml(Message, InnerErrorInfo?.Message ?? string.Empty).GetErrorHtml();
        }
    }
}
