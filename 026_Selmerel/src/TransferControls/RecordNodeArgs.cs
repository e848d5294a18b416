/*
 * Event data carrying one metadata element, given at construction, to handlers.
 */
using System;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public class RecordNodeArgs : EventArgs
    {
        public RecordNodeArgs(IMetaElement nodeMeta)
        {
            NodeMeta = nodeMeta;
        }

        /// <summary>
        /// The public setter lets any holder swap the element afterwards.
        /// </summary>
        public IMetaElement NodeMeta { get; set; }
    }
}
