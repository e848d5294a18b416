using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This is a support class used when accumulating related maps (tracing a transformation path).
    /// </summary>
    internal class LinkedAction
    {
        public LinkedAction(FlowDocumentItemAction action, FlowDocumentItemMap linkMap)
        {
            StartAction = action;
            LinkMap = linkMap;
        }

        public FlowDocumentItemMap LinkMap { get; set; }
        public FlowDocumentItemAction StartAction { get; set; }
    }

    internal class LinkedActionList : List<LinkedAction>
    {
        /// <summary>
        /// Returns the first link whose map ends at endPath, or null when none does.
        /// </summary>
        public LinkedAction this[string endPath]
        {
            get { return this.FirstOrDefault(action => action.LinkMap.End == endPath); }
        }
    }
}
