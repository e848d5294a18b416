/*
 * Event arguments carrying a node's IMetaElement, which can be replaced after construction.
 */
using System;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI;

public class RecordNodeArgs : EventArgs
{
    public RecordNodeArgs(IMetaElement nodeMeta)
    {
        NodeMeta = nodeMeta;
    }
    public IMetaElement NodeMeta { get; set; }
}
