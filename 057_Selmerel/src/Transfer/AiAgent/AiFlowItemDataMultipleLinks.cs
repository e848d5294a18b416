/*
 * Base for flow items that keep lists of outgoing and incoming link names; both lists are skipped
 * by XML serialization, and incoming links pass verification without any check.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer.AiAgent
{
    public abstract class AiFlowItemDataMultipleLinks : AiFlowItemData, IHasMultipleLinks
    {
        [XmlIgnore]
        public virtual List<string> OutgoingLinks { get; } = new List<string>();

        [XmlIgnore]
        public virtual List<string> IncomingLinks { get; } = new List<string> { string.Empty };

        public override void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier) { }
    }
}
