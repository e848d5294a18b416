/*
 * Flow port that records in AllowedLinkType which link type it accepts.
 */
using Northwoods.Go;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    class FlowPort : FlowPortBase
    {
        public FlowDocumentLinkType AllowedLinkType { get; set; }

        public FlowPort()
        {

        }
    }

}
