using Northwoods.Go;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Loop header with a collapse button and one outgoing triangle port that accepts only DataMap
    /// links. The port can only be a link source and refuses duplicate links. It is created in
    /// InitializeOutgoingPorts and registered in AddOutgoingPorts.
    /// </summary>
    public class LoopHeaderNode : HeaderNodeBase
    {
        private GoPort _LoopingOutgoingPort;
        public LoopHeaderNode()
        {
            ShowCollapseButton = true;
        }

        protected override void InitializeOutgoingPorts()
        {
            _LoopingOutgoingPort = new FlowPort();
            ((FlowPort)_LoopingOutgoingPort).AllowedLinkType = Selmerel.Core.FlowDocumentLinkType.DataMap;
            _LoopingOutgoingPort.Style = GoPortStyle.Triangle;
            _LoopingOutgoingPort.IsValidTo = false;
            _LoopingOutgoingPort.IsValidDuplicateLinks = false;
        }

        protected override void AddOutgoingPorts()
        {
            AddOutgoingPort(_LoopingOutgoingPort);
        }
    }

}
