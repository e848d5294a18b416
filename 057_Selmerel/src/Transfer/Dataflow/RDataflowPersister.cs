/*
 * Persister for REST flow documents on top of FlowPersister, passing "RDataflow" for both name
 * arguments and recording whether it runs at runtime. Building a document from a CPTopObject is
 * not implemented and throws. AddDefaultActions seeds a document with a REST input node and a REST
 * output node.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow
{
    public class RDataflowPersister : FlowPersister<RDataflowDocument>
    {
        public RDataflowPersister(IProjectContext repository = null, bool isRuntime = false, IServerComponentHost host = null) : base(host, "RDataflow", "RDataflow", repository)
        {
            IsRuntime = isRuntime;
        }

        protected override RDataflowDocument CreateObject(CPTopObject cpo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds a REST input at X 10 and a REST output at X 400. Indexes 0 and 1 refer to these new
        /// actions only when the document starts empty.
        /// </summary>
        public RDataflowDocument AddDefaultActions(RDataflowDocument doc)
        {
            doc.Actions.Add(new FlowDocumentItemAction("RestInput", Localizable.FlowTemplates.RestInput.Prefix));
            doc.Actions[0].NodeBounds = new NodeBoundsInfo(new NodeBounds() { X = 10 });
            doc.Actions.Add(new FlowDocumentItemAction("RestOutput", Localizable.FlowTemplates.RestOutput.Prefix));
            doc.Actions[1].NodeBounds = new NodeBoundsInfo(new NodeBounds() { X = 400 });
            return doc;
        }
    }
}
