/*
 * Header node with a collapse button, one outgoing triangle port and a FlowPort as its incoming
 * port. Unlike the decision and loop headers, the outgoing port's AllowedLinkType is left at its
 * default. OutgoingPort exposes that port inside the assembly and is null until
 * InitializeOutgoingPorts runs.
 */
using Northwoods.Go;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class StandardHeaderNode : HeaderNodeBase
    {
        private GoPort _OutgoingPort;

        public StandardHeaderNode()
        {
            ShowCollapseButton = true;
        }

        internal GoPort OutgoingPort
        {
            get
            {
                return _OutgoingPort;
            }
        }

        protected override void InitializeOutgoingPorts()
        {
            _OutgoingPort = new FlowPort();
            _OutgoingPort.Style = GoPortStyle.Triangle;
            _OutgoingPort.IsValidTo = false;
            _OutgoingPort.IsValidDuplicateLinks = false;
        }

        protected override void AddOutgoingPorts()
        {
            AddOutgoingPort(_OutgoingPort);
        }

        protected override GoPort CreateIncomingPort()
        {
            return new FlowPort();
        }
    }

}
